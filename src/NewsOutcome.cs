using System;

/// <summary>
/// A headline that a round reaches once its coverage is at or above threshold.
/// </summary>
[Serializable]
public class NewsOutcome
{
    public float threshold;
    public string news;
}
