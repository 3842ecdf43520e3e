-- The backup history at ~/Projects/DB/Backup.db, made on the first run: one row a run's
-- identity, one a user of it, one a folder with its resume point (LastSeq, the sixth column).
CREATE TABLE RootTable (IndexP INTEGER PRIMARY KEY AUTOINCREMENT, Source TEXT, Email_Source TEXT, Dest TEXT, Email_Dest TEXT, Ip TEXT, Country TEXT, Userid TEXT);
CREATE TABLE UserTable (IndexP INTEGER PRIMARY KEY AUTOINCREMENT, FKey INTEGER REFERENCES RootTable (IndexP), UEmail TEXT);
CREATE TABLE FolderTable (IndexP INTEGER PRIMARY KEY AUTOINCREMENT, FKey INTEGER REFERENCES UserTable (IndexP), FolderName TEXT, UidValidity INTEGER, UidNext INTEGER, LastSeq INTEGER, LastTime TEXT, StatusFlag INTEGER);
