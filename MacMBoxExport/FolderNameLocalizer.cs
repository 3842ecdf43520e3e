/*
 * Translates mailbox folder names between English and one of several languages, working on the end
 * of a name. ReturnLanguageText works in two passes for each language. The first pass rewrites the
 * caller's string, through ref, to a fixed English folder name when it ends with a known localized
 * name. The second pass looks for an English suffix in that string, ignoring case, and returns the
 * matching localized name. A caller therefore gets two outputs from one call: an English name in
 * the ref argument and a translated name in the return value.
 */
namespace MacMBoxExport
{
    public partial class FolderNameLocalizer
    {
        /// <summary>
        /// Matching uses EndsWith, so a name with a path or other prefix still matches, such as
        /// "Archive/Σημειώσεις". When the first pass matches, it replaces the whole string, and
        /// that prefix is gone from the caller's variable. A null strText throws when EndsWith is
        /// first called on it, in any recognised language. A null or unrecognised selectedLang
        /// fails every comparison, so strText stays as it was and the result is empty.
        /// </summary>
        public string ReturnLanguageText(ref string strText, string selectedLang)
        {
            // Stays empty when no language branch is taken, or when no English suffix matches in
            // the second pass.
            string result = string.Empty;
            // Each branch is an exact, case-sensitive comparison with a language name. "greek" or
            // "Greek " takes no branch.
            if (selectedLang == "Greek")
            {
                // First pass, Greek to English, with a case-sensitive suffix test. Longer names
                // come before their shorter endings: "Ημερήσιο Ημερολόγιο" ends with "Ημερολόγιο",
                // so moving the Calendar test up would turn Daily Calendar into Calendar. With no
                // match, strText is left alone, and an English name can still match in the second
                // pass.
                if (strText.EndsWith("Δεδομένα Σε Ευρετήριο"))                
                    strText = "Data on Index";
                
                else if (strText.EndsWith("Ημερήσιο Ημερολόγιο"))                
                    strText = "Daily Calendar";
                
                else if (strText.EndsWith("Ημερήσιος Προγραμματισμός"))                
                    strText = "Daily Schedule";
                
                else if (strText.EndsWith("Ηλεκτρονικά Μηνύματα"))                
                    strText = "Email";
                
                else if (strText.EndsWith("Επαφές"))                
                    strText = "Contacts";
                
                else if (strText.EndsWith("Θυμητές"))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Ημερολόγιο"))                
                    strText = "Calendar";
                
                else if (strText.EndsWith("Σημειώσεις"))                
                    strText = "Notes";
                
                else if (strText.EndsWith("Ερωτήσεις"))                
                    strText = "Tasks";
                
                // Second pass, English to Greek, ignoring case. Worked example: "Inbox/Ημερήσιο
                // Ημερολόγιο" becomes "Daily Calendar" above, then matches here and returns
                // "Ημερήσιο Ημερολόγιο". "My Calendar" passes through the first pass unchanged and
                // returns "Ημερολόγιο". "Daily Calendar" has to be tested before "Calendar" for
                // the same suffix reason as the first pass.
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "Δεδομένα Σε Ευρετήριο";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))                
                    result = "Ημερήσιο Ημερολόγιο";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "Ημερήσιος Προγραμματισμός";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "Ηλεκτρονικά Μηνύματα";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "Επαφές";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "Θυμητές";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Ημερολόγιο";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "Σημειώσεις";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "Ερωτήσεις";
            }
            else if (selectedLang == "Portuguese")
            {
                // Portuguese to English, case-sensitive. "Calendário Diário" is tested before
                // "Calendário", which it ends with. "E-mail" is rewritten to "Email" so that the
                // second pass can find the English suffix. A lower-case form such as "notas" does
                // not match here.
                if (strText.EndsWith("Dados No Índice"))                
                    strText = "Data on Index";
                
                else if (strText.EndsWith("Calendário Diário"))                
                    strText = "Daily Calendar";
                
                else if (strText.EndsWith("Agenda Diária"))                
                    strText = "Daily Schedule";
                
                else if (strText.EndsWith("E-mail"))                
                    strText = "Email";
                
                else if (strText.EndsWith("Contactos"))                
                    strText = "Contacts";
                
                else if (strText.EndsWith("Lembretes"))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Calendário"))                
                    strText = "Calendar";
                
                else if (strText.EndsWith("Notas"))                
                    strText = "Notes";
                
                else if (strText.EndsWith("Tarefas"))                
                    strText = "Tasks";
                
                // English to Portuguese, ignoring case. Both "Contacts" and "Addresses" give
                // "Contactos", so an English Addresses folder is named as contacts. Worked
                // example: "Notas" becomes "Notes" above, matches nothing before the Notes test
                // here, and returns "Notas".
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "Dados No Índice";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))                
                    result = "Calendário Diário";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "Agenda Diária";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "E-mail";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "Contactos";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "Lembretes";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Calendário";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "Notas";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "Tarefas";
            }
            else if (selectedLang == "Danish")
            {
                // Danish to English, case-sensitive. "Daglige Kalender" must come before
                // "Kalender". "Email" maps to itself, which still leaves strText as exactly
                // "Email" and drops any prefix before it.
                if (strText.EndsWith("Data Om Indeks"))                
                    strText = "Data on Index";
                
                else if (strText.EndsWith("Daglige Kalender"))                
                    strText = "Daily Calendar";
                
                else if (strText.EndsWith("Daglige Tidsplan"))                
                    strText = "Daily Schedule";
                
                else if (strText.EndsWith("Email"))                
                    strText = "Email";
                
                else if (strText.EndsWith("Kontakter"))                
                    strText = "Contacts";
                
                else if (strText.EndsWith("Påmindelse"))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Kalender"))                
                    strText = "Calendar";
                
                else if (strText.EndsWith("Noter"))                
                    strText = "Notes";
                
                else if (strText.EndsWith("Opgaver"))                
                    strText = "Tasks";
                
                // English to Danish, ignoring case. Worked example: "Mail/Daglige Kalender"
                // becomes "Daily Calendar" above and returns "Daglige Kalender" here. It does not
                // return "Kalender", because Daily Calendar is tested first.
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "Data Om Indeks";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))                
                    result = "Daglige Kalender";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "Daglige Tidsplan";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "Email";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "Kontakter";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "Påmindelse";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Kalender";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "Noter";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "Opgaver";
            }
            else if (selectedLang == "")
            {
                if (EndsWithName(strText, ""))                
                    strText = "Data on Index";
                
                else if (EndsWithName(strText, ""))                
                    strText = "Daily Calendar";
                
                else if (EndsWithName(strText, ""))                
                    strText = "Daily Schedule";
                
                else if (EndsWithName(strText, ""))                
                    strText = "Email";
                
                else if (EndsWithName(strText, ""))                
                    strText = "Contacts";
                
                else if (EndsWithName(strText, ""))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Agenda"))                
                    strText = "Calendar";
                
                else if (EndsWithName(strText, ""))                
                    strText = "Notes";
                
                else if (EndsWithName(strText, ""))                
                    strText = "Tasks";
                
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))                
                    result = "";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Agenda";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "";
            }
            else if (selectedLang == "Swedish")
            {
                // Swedish to English, case-sensitive. "Dagliga Kalender" is tested before
                // "Kalender", the same ordering rule as the other branches.
                if (strText.EndsWith("Indexdata"))               
                    strText = "Data on Index";
                
                else if (strText.EndsWith("Dagliga Kalender"))                
                    strText = "Daily Calendar";
                
                else if (strText.EndsWith("Dagligt Schema"))                
                    strText = "Daily Schedule";
                
                else if (strText.EndsWith("E-post"))                
                    strText = "Email";
                
                else if (strText.EndsWith("Kontakter"))               
                    strText = "Contacts";
                
                else if (strText.EndsWith("Påminnelser"))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Kalender"))                
                    strText = "Calendar";
                
                else if (strText.EndsWith("Anteckningar"))                
                    strText = "Notes";
                
                else if (strText.EndsWith("Uppgifter"))                
                    strText = "Tasks";
                
                // English to Swedish, ignoring case. Worked example: "Anteckningar" becomes
                // "Notes" above, and the Notes test here returns "Anteckningar". An input such as
                // "anteckningar" in lower case is not rewritten above, has no English suffix, and
                // so returns empty.
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "Indexdata";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))               
                    result = "Dagliga Kalender";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "Dagligt Schema";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "E-post";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "Kontakter";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "Påminnelser";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Kalender";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "Anteckningar";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "Uppgifter";
            }
            else if (selectedLang == "Norwegian")
            {
                // Norwegian to English, case-sensitive. "Dagskalender" ends with "kalender", but
                // the test is case-sensitive, so it would not match "Kalender" anyway. It is still
                // tested before "Tidsplan" and "Kalender". "Innstillinger" is the name this branch
                // maps to Tasks.
                if (strText.EndsWith("Tidsbrudsdata På Indholdsfortegnelse"))               
                    strText = "Data on Index";
                
                else if (strText.EndsWith("Dagskalender"))                
                    strText = "Daily Calendar";
                
                else if (strText.EndsWith("Tidsplan"))                
                    strText = "Daily Schedule";
                
                else if (strText.EndsWith("E-post"))                
                    strText = "Email";
                
                else if (strText.EndsWith("Kontakter"))                
                    strText = "Contacts";
                
                else if (strText.EndsWith("Påminnelser"))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Kalender"))                
                    strText = "Calendar";
                
                else if (strText.EndsWith("Notater"))                
                    strText = "Notes";
                
                else if (strText.EndsWith("Innstillinger"))                
                    strText = "Tasks";
                
                // English to Norwegian, ignoring case. Worked example: "Tidsplan" becomes "Daily
                // Schedule" above and returns "Tidsplan" here. "Kontakter" returns "Kontakter". A
                // name that has already been rewritten always matches its own English test,
                // because the first pass sets strText to exactly that English name.
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "Tidsbrudsdata På Indholdsfortegnelse";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))                
                    result = "Dagskalender";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "Tidsplan";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "E-post";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "Kontakter";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "Påminnelser";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Kalender";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "Notater";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "Innstillinger";
            }
            else if (selectedLang == "Dutch")
            {
                // Dutch to English, case-sensitive. "Dag Agenda" must be tested before "Agenda",
                // or a daily calendar would become plain Calendar. "Email" and "Reminders" map to
                // the same text, and the match still discards any prefix.
                if (strText.EndsWith("Gegevens In Index"))                
                    strText = "Data on Index";
                
                else if (strText.EndsWith("Dag Agenda"))               
                    strText = "Daily Calendar";
                
                else if (strText.EndsWith("Dagschema"))                
                    strText = "Daily Schedule";
                
                else if (strText.EndsWith("Email"))                
                    strText = "Email";
                
                else if (strText.EndsWith("Contacten"))                
                    strText = "Contacts";
                
                else if (strText.EndsWith("Reminders"))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Agenda"))                
                    strText = "Calendar";
                
                else if (strText.EndsWith("Memo's"))                
                    strText = "Notes";
                
                else if (strText.EndsWith("Taken"))                
                    strText = "Tasks";
                
                // English to Dutch, ignoring case. Worked example: "Dag Agenda" becomes "Daily
                // Calendar" above and returns "Dag Agenda". A plain "Agenda" becomes "Calendar"
                // and also returns "Agenda", so both names come back unchanged while strText tells
                // them apart.
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "Gegevens In Index";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))                
                    result = "Dag Agenda";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "Dagschema";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "Email";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "Contacten";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "Reminders";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Agenda";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "Memo's";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "Taken";
            }
            else if (selectedLang == "Turkish")
            {
                // Turkish to English, case-sensitive. "Günlük Takvim" is tested before "Takvim",
                // which it ends with. "Günlük Program" has no overlap and could go anywhere in the
                // chain.
                if (strText.EndsWith("Endekste Veriler"))                
                    strText = "Data on Index";
                
                else if (strText.EndsWith("Günlük Takvim"))                
                    strText = "Daily Calendar";
                
                else if (strText.EndsWith("Günlük Program"))                
                    strText = "Daily Schedule";
                
                else if (strText.EndsWith("E-posta"))                
                    strText = "Email";
                
                else if (strText.EndsWith("Kişiler"))                
                    strText = "Contacts";
                
                else if (strText.EndsWith("Hatırlatıcılar"))                
                    strText = "Reminders";
                
                else if (strText.EndsWith("Takvim"))                
                    strText = "Calendar";
                
                else if (strText.EndsWith("Notlar"))                
                    strText = "Notes";
                
                else if (strText.EndsWith("Görevler"))                
                    strText = "Tasks";
                
                // English to Turkish, ignoring case, using the current culture's ToLower on both
                // sides. Worked example: "Hatırlatıcılar" becomes "Reminders" above and returns
                // "Hatırlatıcılar" here. An English "Addresses" folder returns "Kişiler".
                if (strText.ToLower().EndsWith("Data on Index".ToLower()))                
                    result = "Endekste Veriler";
                
                else if (strText.ToLower().EndsWith("Daily Calendar".ToLower()))                
                    result = "Günlük Takvim";
                
                else if (strText.ToLower().EndsWith("Daily Schedule".ToLower()))                
                    result = "Günlük Program";
                
                else if (strText.ToLower().EndsWith("Email".ToLower()))                
                    result = "E-posta";
                
                else if (strText.ToLower().EndsWith("Contacts".ToLower()) || strText.ToLower().EndsWith("Addresses".ToLower()))                
                    result = "Kişiler";
                
                else if (strText.ToLower().EndsWith("Reminders".ToLower()))                
                    result = "Hatırlatıcılar";
                
                else if (strText.ToLower().EndsWith("Calendar".ToLower()))                
                    result = "Takvim";
                
                else if (strText.ToLower().EndsWith("Notes".ToLower()))                
                    result = "Notlar";
                
                else if (strText.ToLower().EndsWith("Tasks".ToLower()))                
                    result = "Görevler";
            }
            // By the time this returns, strText may already have been rewritten even if the result
            // is empty. Callers should check the result and the ref argument separately.
            return result;
        }

        /// <summary>EndsWith for a folder name: an empty name, which ends every text, matches none.</summary>
        static bool EndsWithName(string text, string name) => name.Length > 0 && text.EndsWith(name);
    }
}
