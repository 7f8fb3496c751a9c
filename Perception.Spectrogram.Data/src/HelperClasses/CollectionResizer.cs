namespace Perception.Spectrogram.Data.HelperClasses;

using Perception.Interfaces.Components;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helper class that resizes collection to specific length or number of days
/// </summary>
public static class CollectionResizer
{
    #region Private Properties and Methods

    private const int _margin = 2;

    /// <summary>
    /// This uses the same span list as FindMinimumInterval, but every span is first snapped down to
    /// a multiple of _margin.
    /// </summary>
    private static int FindApproximateMinimumInterval(List<ISpectrogramFrame> source)
    {
        var diffArray = new List<int>();
        source = source.OrderBy(x => x.XStart).ToList();
        for (var i = 0; i < source.Count; i++)
        {
            // Every frame in sorted order is included, so a single frame gives its own span as the
            // interval.
            diffArray.Add((int)(source[i].XEnd - source[i].XStart));
        }

        return ApproximatedGcdOfArray(diffArray, _margin);
    }

    private static int FindMinimumInterval(List<ISpectrogramFrame> source)
    {
        var diffArray = new List<int>();
        source = source.OrderBy(x => x.XStart).ToList();
        for (var i = 0; i < source.Count; i++)
        {
            diffArray.Add((int)(source[i].XEnd - source[i].XStart));
        }

        return GcdOfArray(diffArray);
    }

    /// <summary>
    /// Iterative solution that will find GCD between two integers.
    /// </summary>
    /// <param name="a">integer number</param>
    /// <param name="b">integer number</param>
    /// <returns>GCD between a and b</returns>
    private static int getGCD(int a, int b)
    {
        // Euclid by remainder, so GCD(0, n) is n, and that lets the array fold start from 0.
        while (a > 0 && b > 0)
        {
            if (a > b)
            {
                a %= b;
            }
            else
            {
                b %= a;
            }
        }

        return a == 0
            ? b
            : a;
    }

    /// <summary>
    /// Gets common dividend for integers in the array
    /// </summary>
    /// <param name="arr">Array of integers</param>
    /// <returns>GCD for array of integers</returns>
    private static int GcdOfArray(List<int> arr)
    {
        var result = 0;
        for (var i = 0; i < arr.Count; i++)
        {
            result = getGCD(result, arr[i]);
        }

        return result;
    }

    /// <summary>
    /// Gets common dividend for integers in the array that are multipliers of margin value
    /// </summary>
    /// <param name="arr">Array of integers</param>
    /// <param name="margin">Margin value. GCD result is will be around this margin value</param>
    /// <returns>GCD for array of integers</returns>
    private static int ApproximatedGcdOfArray(List<int> arr, int margin)
    {
        var result = 0;
        for (var i = 0; i < arr.Count; i++)
        {
            // Spans are truncated to a multiple of margin, and spans below margin count as margin,
            // so 7 becomes 6 and 1 becomes 2.
            var number = arr[i] < margin ? margin : arr[i] - (arr[i] % margin);
            result = getGCD(result, number);
        }

        return result;
    }

    #endregion

    /// <summary>
    /// Resizes input frame collection to the minimum frame interval
    /// </summary>
    /// <param name="source">Frame Collection</param>
    /// <returns>Resized Frame Collection</returns>
    public static List<ISpectrogramFrame> Resize(List<ISpectrogramFrame> source)
    {
        if (source == null || source.Count == 0)
        {
            return source;
        }

        var interval = FindMinimumInterval(source);
        // An empty span list, or spans truncated to 0, would make the step zero and the loop would
        // never end, so the step is kept at 1 or more.
        interval = Math.Max(interval, 1);

        var resizedList = new List<ISpectrogramFrame>();

        var maxTime = (int)source.Last().XEnd;
        var localArrayIndex = 0;

        // Frames are assumed to be sorted by XStart and to touch each other, because the index
        // moves forward by at most one frame per step.
        for (var time = (int)source.First().XStart; time < maxTime; time += interval)
        {
            if (time < source.ElementAt(localArrayIndex).XEnd)
            {
                resizedList.Add(source.ElementAt(localArrayIndex));
            }
            else
            {
                localArrayIndex++;

                resizedList.Add(source.ElementAt(localArrayIndex));
            }
        }

        return resizedList;
    }

    /// <summary>
    /// Resizes input frame collection to an approximate minimum interval, limited by the given width
    /// </summary>
    /// <param name="source">Frame Collection</param>
    /// <param name="width"> Width to which collection needs to be resized</param>
    /// <returns> Resized frame collection</returns>
    public static List<ISpectrogramFrame> ApproxResize(List<ISpectrogramFrame> source, double width)
    {
        if (source == null || source.Count == 0)
        {
            return source;
        }

        // When there are already more frames than pixels, the result is sampled straight to the
        // width.
        if (source.Count > width)
        {
            return ResizeToPixelWidth(source, width);
        }

        var interval = FindApproximateMinimumInterval(source);
        interval = Math.Max(interval, 1);

        var maxTime = (int)source.Last().XEnd;
        var count = 0;
        foreach (var frame in source)
        {
            // This estimates the output length, for example a 10-long frame at interval 2 adds 5
            // slots.
            count += (int)(frame.XEnd - frame.XStart) / interval;
        }

        if (count > width)
        {
            return ResizeToPixelWidth(source, width);
        }

        var resizedList = new List<ISpectrogramFrame>();
        var localArrayIndex = 0;
        var endTime = 0;

        var isLastFrameReached = false;

        for (var time = (int)source.First().XStart; time < maxTime; time += interval)
        {
            endTime = (int)source.ElementAt(localArrayIndex).XEnd;

            if (!isLastFrameReached)
            {
                // Each time a new frame is entered, the time cursor is moved once, to _margin when
                // the frame ends before _margin, and otherwise forward by the parity of the
                // frame's end.
                time = endTime < _margin
                    ? _margin
                    : time + (endTime % 2);
                isLastFrameReached = true;
            }

            if (time < endTime)
            {
                resizedList.Add(source.ElementAt(localArrayIndex));
            }
            else
            {
                localArrayIndex++;
                isLastFrameReached = false;
                resizedList.Add(source.ElementAt(localArrayIndex));
            }
        }

        return resizedList;
    }

    /// <summary>
    /// Resizes collection to pixel width
    /// </summary>
    /// <param name="source"> frame collection</param>
    /// <param name="width"> pixel width</param>
    /// <returns>frame collection that has desired number of elements</returns>
    public static List<ISpectrogramFrame> ResizeToPixelWidth(List<ISpectrogramFrame> source, double width)
    {
        if (source == null || source.Count == 0)
        {
            return source;
        }

        var indexedList = new List<ISpectrogramFrame>();

        var maxXValue = source.First().XStart;
        var minXValue = source.Last().XEnd;

        // The variable names run opposite to their content: the first one holds the start and the
        // second the end, so this is the full time span.
        var xAxisTotal = minXValue - maxXValue;

        var count = 0;
        var sourceIndex = 0;

        for (var i = 0; i < source.Count; i++)
        {
            // Each frame fills output slots up to its proportional end position, for example an
            // end at half the span with width 100 fills up to slot 50.
            sourceIndex = (int)((source[i].XEnd - maxXValue) / xAxisTotal * width);
            while (count < sourceIndex)
            {
                indexedList.Add(source[i]);
                count++;
            }
        }

        return indexedList;
    }
}
