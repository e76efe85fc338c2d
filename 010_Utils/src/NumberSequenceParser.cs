/*
 * Turns text such as "1, 3-5, 9-7" into a list of integers and checks each one against an
 * inclusive range. Parse splits the text on commas. ParseChunk splits each piece on '-' and passes
 * one-part chunks to ParseOneElemChunk and two-part chunks to ParseTwoElemChunk, and the results
 * are appended in input order. The bounds are kept in static fields that Parse sets and
 * CheckNumber reads, so all callers share them.
 */
using System.Collections.Generic;
using System;

public class NumberSequenceParser {
    static int minNumber;
    static int maxNumber;

    /// <summary>
    /// With bounds 1 and 10, "1, 3-5" gives [1, 3, 4, 5]. Duplicates are kept. An empty chunk, such
    /// as one from "" or a trailing comma, reaches int.Parse as an empty string and throws.
    /// </summary>
    public static List<int> Parse(string data, int minNumber, int maxNumber) {
        NumberSequenceParser.minNumber = minNumber;
        NumberSequenceParser.maxNumber = maxNumber;

        string[] chunks = data.Split(',');
        List<int> resultList = new List<int>();

        foreach (var chunk in chunks) {
            int[] parsedChunk = ParseChunk(chunk);
            resultList.AddRange(parsedChunk);
        }

        return resultList;
    }

    static int[] ParseChunk(string chunk) {
        int[] result;
        // A minus sign also splits the chunk, so "-3" yields an empty first part that int.Parse
        // rejects, and "1-2-3" yields three parts, which the default case throws on.
        string[] chunkParts = chunk.Split('-');

        for (var i = 0; i < chunkParts.Length; i++) {
            chunkParts[i] = chunkParts[i].Trim();
        }

        switch (chunkParts.Length) {
            case 1:
                result = ParseOneElemChunk(chunkParts);
                break;

            case 2:
                result = ParseTwoElemChunk(chunkParts);
                break;

            default:
                throw new Exception("Unrecognized chunk in sequence: " + chunk);
        }

        return result;
    }

    static int[] ParseOneElemChunk(string[] parts) {
        int[] result;
        int number = int.Parse(parts[0]);

        if (CheckNumber(number)) {
            result = new int[] { number };
        } else {
            throw new Exception("Wrong number in chunk: " + parts[0]);
        }

        return result;
    }

    static int[] ParseTwoElemChunk(string[] parts) {
        int[] result;
        int rangeStart = int.Parse(parts[0]);
        int rangeEnd = int.Parse(parts[1]);

        // Both ends must lie within the bounds before any values are produced; otherwise the whole
        // chunk is rejected.
        if (CheckNumber(rangeStart) && CheckNumber(rangeEnd)) {
            // A descending range counts down from rangeStart. "5-3" has length 5 - 3 + 1 = 3 and gives
            // [5, 4, 3].
            bool reverse = rangeStart > rangeEnd;
            int length;

            if (reverse) {
                length = rangeStart - rangeEnd + 1;
            } else {
                length = rangeEnd - rangeStart + 1;
            }

            result = new int[length];

            if (reverse) {
                for (int i = 0; i < result.Length; ++i) {
                    result[i] = rangeStart - i;
                }
            } else {
                for (int i = 0; i < result.Length; ++i) {
                    result[i] = rangeStart + i;
                }
            }
        } else {
            throw new Exception("Wrong number in chunk: " + parts[0] + "-" + parts[1]);
        }

        return result;
    }

    /// <summary>
    /// Both bounds are inclusive, so with 1 and 10 the values 1 and 10 pass and 0 fails.
    /// </summary>
    static bool CheckNumber(int number) {
        return !(number < minNumber || number > maxNumber);
    }
}
