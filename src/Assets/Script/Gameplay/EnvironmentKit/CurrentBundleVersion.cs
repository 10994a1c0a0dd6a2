/*
 * Holds one fixed bundle version string for other code to read.
 */
using _WildCity;
using Trollpants.CloudOnce;
using UnityEngine;

public static class CurrentBundleVersion {
    public static readonly string version = "0.9.0.12";
}
