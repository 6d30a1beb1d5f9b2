/*
 * Unity component that collects UUnitTestCase tests at Start, calls RunOneTest once per frame, and
 * when it returns true logs the result summary and destroys its own GameObject.
 */
using System;
using UnityEngine;

namespace PlayFab.UUnit
{
    public class UUnitSkipException : Exception
    {
    }
    [AttributeUsage(AttributeTargets.Method)]
    public class UUnitTestAttribute : Attribute
    {
    }
    public class UnityIncrementalTestRunner : MonoBehaviour
    {
        UUnitTestSuite suite = new UUnitTestSuite();

        public UnityIncrementalTestRunner()
        {
        }

        public void Start()
        {
            suite.FindAndAddAllTestCases(typeof(UUnitTestCase));
        }

        public void Update()
        {
            if (suite.RunOneTest())
            {
                UUnitTestResult r = suite.GetResults();
                Debug.Log(r.Summary());
                Destroy(gameObject);
            }
        }
    }
}
