/*
 * Runs from the command line to either hash a plaintext password or check one against a stored
 * "salt|iterations|hash" string through the Password class. A first argument of "1" verifies and
 * any other value generates; the single result line goes to a file named after the account in the
 * current directory.
 */
using System;
using System.IO;

namespace MidasWeb
{
    class Program
    {
        static void Main(string[] args)
        {
            // args
            // 0: Modalita 0: genera password  1: controlla password
            // 1: account
            // 2: password in chiaro
            // [3: in caso di modalità 1, password salvata nel database]
            if (args.Length > 2)
            {
                var verify = args[0] == "1";
                string account = args[1];
                string currPass = args[2];

                if (!String.IsNullOrEmpty(account) && !String.IsNullOrEmpty(currPass))
                {
                    // The file is overwritten on each run.
                    using (var writer = new StreamWriter(Path.Combine(Environment.CurrentDirectory, "MidasWeb_" + account + ".txt")))
                    {
                        if (verify)
                        {
                            // A missing fourth argument becomes empty, fails the length check and
                            // yields "NO".
                            var passwordDb = args.Length > 3 ? args[3] : "";
                            bool bValid = false;
                            // almeno 30 caratteri (la lunghezza minima dovrebebe essere attorno ai 36)
                            if (!String.IsNullOrEmpty(passwordDb) && passwordDb.Length > 30)
                            {
                                bValid = Password.IsValid(currPass, passwordDb);
                            }

                            writer.WriteLine(bValid ? "SI" : "NO");
                        }
                        else
                        {
                            // Uses the default 1300000 iterations.
                            writer.WriteLine(Password.Generate(currPass));
                        }
                    }
                }
            }
        }
    }
}
