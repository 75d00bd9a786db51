// The start: plays Android's part. It starts the launcher activity of the installed app on the
// device stand-in, then reads device commands from standard input until quit.
// Usage: dotnet run --project stubs/AndroidHost [-- --data DIR]   (DIR keeps the app's data)
using System;
using System.IO;
using Android;

class Program
{
    static int Main(string[] args)
    {
        string veri = ".device";
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data")
                veri = args[i + 1];

        Console.OutputEncoding = System.Text.Encoding.UTF8;
        using (var cihaz = new Cihaz(veri))
        {
            Console.Write(cihaz.Baslat(typeof(EbysNetMobile.Droid.MainActivity).Assembly));
            string satir;
            while (!cihaz.Kapandi && (satir = Console.ReadLine()) != null)
            {
                if (satir.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + satir);
                Console.Write(cihaz.Komut(satir));
            }
        }
        return 0;
    }
}
