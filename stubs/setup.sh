#!/usr/bin/env bash
# Installs what the program and its tests need on Debian and starts the servers they use.
set -e
cd "$(dirname "$0")/.."
packages="libmono-sqlite4.0-cil libsqlite3-dev sqlite3 dovecot-imapd fonts-dejavu-core"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $packages >/dev/null
fi
bash stubs/imap/start.sh
pkill -f "stubs/server.py" 2>/dev/null || true
nohup python3 stubs/server.py 8085 </dev/null >/tmp/mbx-server.log 2>&1 &
mkdir -p /Users/exampleuser/Projects/DB
[ -f /Users/exampleuser/Projects/DB/Backup.db ] || sqlite3 /Users/exampleuser/Projects/DB/Backup.db < 002_MacMBoxExport/Backup.sql
sleep 1
