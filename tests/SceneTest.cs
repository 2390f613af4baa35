/*
 * xUnit creates a new instance for each test, so every test gets its own output writer and empty
 * temporary persistentDataPath.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected StringWriter output = new StringWriter();

    protected SceneTest()
    {
        Console.SetOut(output);
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }
}
