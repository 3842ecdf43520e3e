using System;
using System.Threading;
using MacMBoxExport;

// Uses the program's Office 365 helpers against the Graph stand-in of stubs/server.py: localizes
// folder names, finds a nested folder by its path, lists its messages, and finds it again once the
// token has expired.
static class GraphExample
{
    static void Main()
    {
        var helper = Constants.class1Obj;
        foreach (var (name, language) in new[] { ("Kalender", "Swedish"), ("Αρχείο/Επαφές", "Greek"), ("Inbox/Tasks", "Dutch") })
        {
            string text = name;
            string label = helper.ReturnLanguageText(ref text, language);
            Console.WriteLine($"{name} ({language}): English \"{text}\", label \"{label}\"");
        }

        // The stand-in's test application and mailbox (stubs/mailbox.json).
        ConstantsDll.tenantId = "contoso";
        ConstantsDll.clientId = "example-client";
        ConstantsDll.clientSecret = "example-secret";
        ConstantsDll.userId = "admin@contoso.example";
        if (!helper.RefreshAdminTok())
        {
            Console.WriteLine("No token: is the stand-in server running? See the error log.");
            return;
        }

        string path = "Inbox/Projects/2024";
        string id = helper.FindFolderId(path, ConstantsDll.userId).Result;
        Console.WriteLine($"{path}: id {id}");
        foreach (var message in helper.GetMailFromFolders(id).Result.Value)
            Console.WriteLine($"  {message.Subject}");

        Console.WriteLine("Waiting for the token to expire...");
        Thread.Sleep(TimeSpan.FromSeconds(6));
        Console.WriteLine($"{path} after the token expired: id {helper.FindFolderId(path, ConstantsDll.userId).Result}");
    }
}
