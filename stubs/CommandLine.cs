// Stand-in for CommandLineParser 1.9, which is not served.
using System;
using System.IO;
using System.Reflection;

namespace CommandLine
{
    public class OptionAttribute : Attribute
    {
        public String LongName;
        public String HelpText;
        public bool Required;

        /// <summary>
        /// This stub ignores shortName, unlike the library, which also accepts the short form on
        /// the command line.
        /// </summary>
        public OptionAttribute(String shortName, String longName)
        {
            LongName = longName;
        }
    }

    public class HelpOptionAttribute : Attribute
    {
        public String HelpText;
    }

    public class CommandLineParserSettings
    {
        public TextWriter HelpWriter;

        public CommandLineParserSettings(TextWriter helpWriter)
        {
            HelpWriter = helpWriter;
        }
    }

    public interface ICommandLineParser
    {
        bool ParseArguments(String[] args, Object options);
    }

    public class CommandLineParser : ICommandLineParser
    {
        CommandLineParserSettings settings;

        public CommandLineParser(CommandLineParserSettings settings)
        {
            this.settings = settings;
        }

        public bool ParseArguments(String[] args, Object options)
        {
            int used = 0;
            foreach (FieldInfo field in options.GetType().GetFields())
            {
                OptionAttribute option = field.GetCustomAttribute<OptionAttribute>();
                int at = Array.IndexOf(args, "--" + option.LongName);
                // This stub only accepts "--name value" pairs that start at an even index, unlike
                // the library, which takes options in any order.
                if (at % 2 == 0 && at + 1 < args.Length)
                {
                    field.SetValue(options, args[at + 1]);
                    used += 2;
                }
                else if (at != -1 || option.Required)
                {
                    used = -1;
                }
            }
            if (used != args.Length)
            {
                settings.HelpWriter.WriteLine(Array.Find(options.GetType().GetMethods(), method => method.IsDefined(typeof(HelpOptionAttribute))).Invoke(options, null));
            }
            return used == args.Length;
        }
    }
}

namespace CommandLine.Text
{
    public class HelpText
    {
        String text;
        public bool AdditionalNewLineAfterOption;

        public HelpText(String heading)
        {
            text = heading + "\n";
        }

        public void AddPreOptionsLine(String line)
        {
            text += line + "\n";
        }

        public void AddOptions(Object options)
        {
            foreach (FieldInfo field in options.GetType().GetFields())
            {
                OptionAttribute option = field.GetCustomAttribute<OptionAttribute>();
                text += "  --" + option.LongName + "\t" + (option.Required ? "Required. " : "") + option.HelpText + (AdditionalNewLineAfterOption ? "\n\n" : "\n");
            }
        }

        public static implicit operator String(HelpText help)
        {
            return help.text;
        }
    }
}
