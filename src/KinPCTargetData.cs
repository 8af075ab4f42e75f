/*
 * Holds the serialized data for one KinPC target: a name, thumbnail and movie references, two
 * muscle lists and the goniometer setup. The values are set through Unity serialization and
 * exposed only through getter properties, so other code can read them but not change them.
 * KinPCPopupContentManager reads most of these properties to fill its popup.
 */
using UnityEngine;
using UnityEngine.Video;

public class KinPCTargetData : TargetData
{
    // Fields and properties.

    [SerializeField]
    private string m_name;
    [SerializeField]
    private string m_thumbnailName;
    [SerializeField]
    private string m_movieName;
    [SerializeField]
    private VideoClip m_movie;
    [SerializeField]
    private string[] m_primeMovers;
    [SerializeField]
    private string[] m_otherMuscles;
    [SerializeField]
    private string m_goniometerAxis;
    [SerializeField]
    private string m_stationaryArm;
    [SerializeField]
    private string m_movableArm;
    [SerializeField]
    private string m_rangeOfMotion;

    // Encapsulation.

    public string Name
    {
        get
        { 
            return m_name;
        }
    }

    public string ThumbnailName
    {
        get
        { 
            return m_thumbnailName;
        }
    }

    public string MovieName
    {
        get
        { 
            return m_movieName;
        }
    }
    public VideoClip Movie
    {
        get
        { 
            return m_movie;
        }
    }
    /// <summary>
    /// Returns the stored array itself rather than a copy, so a caller that changes its elements
    /// changes the record's data.
    /// </summary>
    public string[] PrimeMovers
    {
        get
        {
            return m_primeMovers;
        }
    }
    public string[] OtherMuscles
    {
        get
        {
            return m_otherMuscles;
        }
    }
    public string GoniometerAxis
    {
        get
        { 
            return m_goniometerAxis;
        }
    }
    public string StationaryArm
    {
        get
        { 
            return m_stationaryArm;
        }
    }
    public string MovableArm
    {
        get
        { 
            return m_movableArm;
        }
    }
    /// <summary>
    /// Stored as a string; the popup displays it with " degrees" appended.
    /// </summary>
    public string RangeOfMotion
    {
        get
        { 
            return m_rangeOfMotion;
        }
    }
    
}
