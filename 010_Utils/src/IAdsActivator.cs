/*
 * A single query that reports whether ads are to be shown.
 */
using System;

public interface IAdsActivator
{
    Boolean IsShowAds();
}
