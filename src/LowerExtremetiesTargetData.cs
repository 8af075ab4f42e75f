/*
 * Holds the serialized content for one lower-extremities target: a name and an array of tests.
 * Each TestData carries text fields, a movie clip and an optional list of title and data pairs.
 * All values come from Unity serialization and are only read through getter properties.
 * LowerExtremetiesPopupContentManager lists the tests by index and shows one test's fields in its
 * detail pane.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class LowerExtremetiesTargetData : TargetData
{
    #pragma warning disable 0649
    [Serializable]
    public class MiscDataField
    {
        [SerializeField]
        private string m_title;
        /// <summary>
        /// TextArea gives this string a multi-line edit box in the inspector.
        /// </summary>
        [SerializeField, TextArea]
        private string m_data;

        public string Title
        {
            get 
            {
                return m_title;
            }
        }
        public string Data
        {
            get 
            {
                return m_data;
            }
        }
    }

    [Serializable]
    public class TestData
    {
        [SerializeField]
        private string m_name;
        [SerializeField]
        private string m_purpose;
        [SerializeField]
        private string m_patientPos;
        [SerializeField]
        private string m_examinerPos;
        [SerializeField, TextArea]
        private string m_testManeuver;
        [SerializeField]
        private string m_finding;
        [SerializeField]
        private string m_references;
        [SerializeField]
        private VideoClip m_movie;
        /// <summary>
        /// The popup shows at most as many of these entries as it has misc rows and hides the
        /// unused rows.
        /// </summary>
        [SerializeField]
        private MiscDataField[] m_otherData;

        public string Name
        {
            get 
            {
                return m_name;
            }
        }
        public string Purpose
        {
            get 
            {
                return m_purpose;
            }
        }
        public string PatientPosition
        {
            get 
            {
                return m_patientPos;
            }
        }
        public string ExaminerPosition
        {
            get 
            {
                return m_examinerPos;
            }
        }
        public string Maneuver
        {
            get 
            {
                return m_testManeuver;
            }
        }
        public string PositiveFinding
        {
            get 
            {
                return m_finding;
            }
        }
        public string References
        {
            get 
            {
                return m_references;
            }
        }
        public VideoClip Movie
        {
            get 
            {
                return m_movie;
            }
        }
        public MiscDataField[] OtherData
        {
            get 
            {
                return m_otherData;
            }
        }
    }
    
    [SerializeField]
    private string m_name;
    [SerializeField]
    private TestData[] m_allTestData;

    public string Name
    {
        get
        { 
            return m_name;
        }
    }

    public TestData[] AllTestData
    {
        get
        {
            return m_allTestData;
        }
    }
    #pragma warning restore 0649
}
