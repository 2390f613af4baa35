/*
 * Plain data holder pairing a package name with a video address.
 */
using UnityEngine;

public class creature
{

    public string package;
    public string video;
    

}
