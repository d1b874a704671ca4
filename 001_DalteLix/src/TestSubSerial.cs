/*
 * Shows polymorphic serialization: each quest step holds an array of abstract conditions, and each
 * element can be a GameObject-holding or an int-holding subclass.
 */
using System;
using MackySoft.SerializeReferenceExtensions;
using UnityEngine;

public class TestSubSerial : MonoBehaviour
{
    public TestQuestStep[] tests;
}

[System.Serializable]
public class TestQuestStep {
    /// <summary>
    /// SerializeReference stores each element by reference with its concrete type, and
    /// SubclassSelector lets the Inspector pick that subclass.
    /// </summary>
    [SerializeReference]
    [SubclassSelector]
    public TestQuestCondition[] conditions;

}

[System.Serializable]
public abstract class TestQuestCondition {
    protected TestQuestCondition() {

    }
}

[System.Serializable]
public class TestQuestConditionGo : TestQuestCondition {
    public GameObject go;
}

[System.Serializable]
public class TestQuestConditionInt : TestQuestCondition {
    public int a;
}
