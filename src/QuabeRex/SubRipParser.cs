/*
 * Turns SubRip text into Subtitle objects with one regex over the whole input, capturing each
 * block's number, start and end time and text, then converting both time strings with
 * ParseTimeSpan. Text matching no block is skipped, so input with no valid block gives an empty
 * array.
 */
using System;
using System.Text.RegularExpressions;

namespace QuabeRex
{
  public static class SubRipParser
  {
    /// <summary>
    /// Parses a raw SubRip text into an array of subtitles.
    /// </summary>
    /// <param name="text">Text to parse.</param>
    /// <returns>Parsed subtitles.</returns>
    /// <exception cref="ArgumentNullException">Thrown if text is null.</exception>
    public static Subtitle[] Parse(string text)
    {
      if (text == null)
      {
        throw new ArgumentNullException();
      }

      // Text is matched lazily up to the next blank line or the end of input, so multi-line text
      // stays in one subtitle; the captured block number is never used.
      var regexParser = new Regex(@"(?<Order>\d+)\r?\n(?<StartTime>(\d\d:){2}\d\d,\d{3})\s*-->\s*(?<EndTime>(\d\d:){2}\d\d,\d{3})\r?\n(?<Text>(.|[\r?\n])+?(?=\r?\n\r?\n|$))");
      var matches = regexParser.Matches(text);
      var subs = new Subtitle[matches.Count];
      for (var i = 0; i < matches.Count; i++)
      {
        var match = matches[i];
        subs[i] = new Subtitle();
        var sub = subs[i];
        if (match.Success)
        {
          sub.StartTime = ParseTimeSpan(match.Groups["StartTime"].Value);
          sub.EndTime = ParseTimeSpan(match.Groups["EndTime"].Value);
          sub.Text = match.Groups["Text"].Value;
        }
      }
      return subs;
    }

    private static TimeSpan ParseTimeSpan(string text)
    {
      try
      {
        var regex = new Regex(@"(?<Hours>\d\d):(?<Minutes>\d\d):(?<Seconds>\d\d),(?<Milliseconds>\d{3})");
        var match = regex.Match(text);
        // For example 01:02:03,456 becomes 1 hour, 2 minutes, 3 seconds and 456 milliseconds,
        // 3723.456 seconds in total.
        var span = new TimeSpan(0, int.Parse(match.Groups["Hours"].Value),
                                   int.Parse(match.Groups["Minutes"].Value),
                                   int.Parse(match.Groups["Seconds"].Value),
                                   int.Parse(match.Groups["Milliseconds"].Value));
        return span;
      }
      catch (FormatException e)
      {
        MTDebug.LogError(string.Format("SubRip Parse Error: \"{0}\" doesn't have valid format.\nDetails:\n{1}", text, e.Message));
        // Logs the offending text, then rethrows so the failure still leaves Parse to its caller.
        throw;
      }
      catch (OverflowException e)
      {
        MTDebug.LogError(string.Format("SubRip Parse Error: \"{0}\" doesn't have valid range.\nDetails:\n{1}", text, e.Message));
        throw;
      }
    }
  }
}
