/*
 * Reads command-line switches into an Options object and turns the idle timeout and recycling
 * interval strings into TimeSpan values. It then passes them, with the other options, to
 * MWAMethods.CreateAppPool to create an IIS application pool on the given host. If parsing fails,
 * the process exits with code 1. If creation throws, the messages and stack trace are printed and
 * the exit code is set to 1.
 */
using NAntTasks;
using System;
using CommandLine;
using CommandLine.Text;

namespace CreateAppPool
{
    class Program
    {
        static void doCore(Options options)
        {
            // The idle timeout is read as whole minutes and split into hours and minutes, so "90"
            // gives 1 hour 30 minutes. Values above 32767 overflow Int16 and throw.
            int hours = Convert.ToInt16(options.idletimeout) / 60;
            int minutes = Convert.ToInt16(options.idletimeout) % 60;
            TimeSpan idleTimeoutTimeSpan = new TimeSpan(hours, minutes, 0);
            TimeSpan recyclingregularinterval;
            // An empty value means no interval was given. A value with a colon is read as
            // hours:minutes with optional seconds, so "2:30" gives 02:30:00. A plain number is
            // read as minutes, so "45" gives 00:45:00.
            if (options.recyclingregularinterval != "")
            {
                string[] parts = options.recyclingregularinterval.Split(':');
                if (parts.Length > 1)
                {
                    recyclingregularinterval = new TimeSpan(int.Parse(parts[0]), int.Parse(parts[1]), parts.Length > 2 ? int.Parse(parts[2]) : 0);
                }
                else
                {
                    recyclingregularinterval = TimeSpan.FromMinutes(int.Parse(parts[0]));
                }
                Console.WriteLine(String.Format("recyclingregularinterval: {0}", recyclingregularinterval));
            }
            else
            {
                // TimeSpan.MaxValue is what gets passed on when no interval was given.
                recyclingregularinterval = TimeSpan.MaxValue;
            }
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // on other text. The specific recycle times are passed on unparsed.
            MWAMethods.CreateAppPool(options.host, options.name, options.managedruntimeversion, options.managedpipelinemode,
                options.autostart, options.identitytype, options.processmodelusername, options.processmodelpassword, options.hostusername, options.hostpassword, Convert.ToBoolean(options.replaceExisting),  idleTimeoutTimeSpan, options.recyclingspecifictimes, recyclingregularinterval);
        }

        static void Main(string[] args)
        {
            var options = new Options();
            // Parse errors and usage problems are written to standard error.
            ICommandLineParser parser = new CommandLineParser(new CommandLineParserSettings(Console.Error));
            if (!parser.ParseArguments(args, options)) {
                Environment.Exit(1);
            }

            try
            {
                doCore(options);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetAllMessagesAndStackTrace());
                // Setting ExitCode instead of calling Exit lets Main return normally while still
                // reporting failure.
                Environment.ExitCode = 1;
            }
        }

        /// <summary>
        /// The parser fills these fields from long-form switches such as --name. Only name is
        /// required. Fields without an initializer stay null when their switch is omitted.
        /// </summary>
        class Options
        {
            [Option(null, "host", HelpText = "Host name or IP address")]
            public String host;

            [Option(null, "name", Required = true, HelpText = "Name of the Application Pool to be created.")]
            public String name;

            [Option(null, "managedruntimeversion", HelpText = "Version of the .net framework to be used")]
            public String managedruntimeversion;

            [Option(null, "managedpipelinemode", HelpText = "Pipeline mode (Classic or Integrated)")]
            public String managedpipelinemode;

            [Option(null, "idletimeout", HelpText = "Idle timeout for the application pool")]
            public String idletimeout;

            [Option(null, "autostart", HelpText = "Autostart mode (true or false)")]
            public String autostart;

            [Option(null, "identitytype", HelpText = "Identity type of the Application Pool (LocalSystem, LocalService, NetworkService, SpecificUser)")]
            public String identitytype;

            [Option(null, "processmodelusername", HelpText = "Username running the AppPool (only if identitytype=SpecificUser)")]
            public String processmodelusername;

            [Option(null, "processmodelpassword", HelpText = "Password of the user running the AppPool (only if identitytype=SpecificUser)")]
            public String processmodelpassword;

            [Option(null, "hostusername", HelpText = "Username to be used to connect to the host machine.")]
            public String hostusername;

            [Option(null, "hostpassword", HelpText = "Password to be used to connect to the host machine.")]
            public String hostpassword;

            /// <summary>
            /// Builds the help screen text from the Option attributes on this class.
            /// </summary>
            [HelpOption(HelpText = "Display this help screen.")]
            public string GetUsage()
            {
                var help = new HelpText("CreateAppPool");
                help.AdditionalNewLineAfterOption = true;
                help.AddPreOptionsLine(@"Create an Application Pool in IIS");
                help.AddPreOptionsLine(@"By Ixrora");
                help.AddOptions(this);
                return help;
            }

            /// <summary>
            /// The empty default is the case doCore checks for. Input in hours:minutes form is also
            /// accepted.
            /// </summary>
            [Option(null, "recyclingregularinterval", HelpText = "Recycle regular interval in minutes")]
            public String recyclingregularinterval = "";

            [Option(null, "recyclingspecifictimes", HelpText = "Recycle specific times")]
            public String recyclingspecifictimes = "";

            /// <summary>
            /// The "false" default keeps the Convert.ToBoolean call in doCore returning false when
            /// the switch is omitted.
            /// </summary>
            [Option(null, "replaceexisting", HelpText = "Indicates if it should replace the existing AppPool or not.")]
            public String replaceExisting = "false";
        }
    }
}
