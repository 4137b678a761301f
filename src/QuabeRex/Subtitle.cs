using System;

namespace QuabeRex
{
  /// <summary>
  /// Represents a subtitle with a start time, end time, and text.
  /// </summary>
  public class Subtitle
  {
    /// <summary>
    /// Start time of subtitle.
    /// </summary>
    public TimeSpan StartTime { get; set; }

    /// <summary>
    /// End time of subtitle.
    /// </summary>
    public TimeSpan EndTime { get; set; }

    /// <summary>
    /// Subtitle text.
    /// </summary>
    public string Text { get; set; }
  }
}
