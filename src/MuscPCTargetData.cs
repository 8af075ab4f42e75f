/*
 * Holds the serialized content for one model: its name, an array of basic ranges of motion, an
 * array of comprehensive exams, and a single anatomy entry and a single ultrasound entry. Each
 * entry derives from DataObject, whose DataType override tags which kind it is. The popup content
 * manager casts a TargetData to this type and reads BasicRangesOfMotion by index to fill its list
 * and its detail pane. At Start, every entry is pointed back to this component's GameObject
 * through Parent.
 */
using UnityEngine;
using UnityEngine.Video;

public class MuscPCTargetData : TargetData {

	public enum DataObjectType {
		ANATOMY,
		BASIC_RANGE_OF_MOTION,
		COMPREHENSIVE_EXAM,
		ULTRASOUND
	};

	/// <summary>
	/// DisplayName and Parent are private and lack SerializeField, so Unity does not save them;
	/// Parent is filled in at runtime by Start below.
	/// </summary>
	[System.Serializable] public class DataObject {
		private string			m_displayName;
		private GameObject		m_parentObject;

		/// <summary>
		/// The base reports ANATOMY; each subclass overrides this to report its own kind.
		/// </summary>
		public virtual DataObjectType DataType { get { return DataObjectType.ANATOMY; } }

		public string DisplayName {
			get { return m_displayName; }
			set { m_displayName = value; }
		}

		public GameObject Parent {
			get { return m_parentObject; }
			set { m_parentObject = value; }
		}
	}


	[System.Serializable] public class AnatomyObject : DataObject {
		[SerializeField] private string		m_imageName;

		public string ImageName				{ get { return m_imageName; } }

		public override DataObjectType DataType { get { return DataObjectType.ANATOMY; } }
	}


	[System.Serializable] public class BasicRangeOfMotion : DataObject {
		[SerializeField] private string		m_name;
		[SerializeField] private string		m_view;
		[SerializeField] private string		m_description;
		[SerializeField] private string		m_thumbnailName;
		[SerializeField] private string		m_movieName;
		[SerializeField] private string		m_youtubeLink;
		[SerializeField] private string[]	m_actionMuscles;
		[SerializeField] private string[]	m_actionMusclesExtra;
		[SerializeField] private string[]	m_actionMusclesLabels;


		public string Name						{ get { return m_name; } }
		public string View						{ get { return m_view; } }
		/// <summary>
		/// The description is reformatted on every read, so the stored text keeps its markers and
		/// callers always get paragraph breaks.
		/// </summary>
		public string Description				{ get { return StringWithFormattedlines(m_description); } }
		public string ThumbnailName				{ get { return m_thumbnailName; } }
		public string MovieName					{ get { return m_movieName; } }
		public VideoClip Movie					{ get { return null; } }
		public string YoutubeLink				{ get { return m_youtubeLink; } }
		public string[] MusclesOfAction			{ get { return m_actionMuscles; } }
		public string[] MusclesOfActionExtra	{ get { return m_actionMusclesExtra; } }
		/// <summary>
		/// The popup shows no heading, one heading or two headings over the muscle lists, depending
		/// on this array's length.
		/// </summary>
		public string[] MusclesOfActionTitles	{ get { return m_actionMusclesLabels; } }

		public override DataObjectType DataType { get { return DataObjectType.BASIC_RANGE_OF_MOTION; } }
	}

	[System.Serializable] public class ComprehensiveExam : DataObject {
		[SerializeField] private string m_name;

		public string Name { get { return m_name; } }
		public override DataObjectType DataType { get { return DataObjectType.COMPREHENSIVE_EXAM; } }
	}

	[System.Serializable] public class UltrasoundObject : DataObject {
		[SerializeField] private string		m_imageName;

		public string ImageName				{ get { return m_imageName; } }

		public override DataObjectType DataType { get { return DataObjectType.ULTRASOUND; } }
	}




	// Header information about the model this data file represents
	[SerializeField] private string	m_name;

	// Basic range of motion information
	[SerializeField] private BasicRangeOfMotion[]				m_basicRangesOfMotion;
	[SerializeField] private ComprehensiveExam[]				m_comprehensiveExams;

	[SerializeField] private AnatomyObject						m_anatomy;
	[SerializeField] private UltrasoundObject					m_ultrasound;




	public string Name						{ get { return m_name; } }

	public BasicRangeOfMotion[] BasicRangesOfMotion {
		get { return m_basicRangesOfMotion; }
	}

	public ComprehensiveExam[] ComprehensiveExams {
		get { return m_comprehensiveExams; }
	}

	public AnatomyObject Anatomy {
		get { return m_anatomy; }
	}

	public UltrasoundObject Ultrasound {
		get { return m_ultrasound; }
	}


	/// <summary>
	/// Turns every "*$*" marker into a blank-line paragraph break, so "Flex*$*Extend" becomes
	/// "Flex\n\nExtend".
	/// </summary>
	private static string StringWithFormattedlines(string inputString) {
		string edited = inputString.Replace("*$*", "\n\n");

		return edited;
	}



	// On initial startup, every data object needs its parent object set
	private void Start() {
		// The arrays and the single entries are dereferenced without a null check, so a missing
		// one throws here.
		foreach (BasicRangeOfMotion e in BasicRangesOfMotion) { e.Parent = gameObject; }
		foreach  (ComprehensiveExam e in ComprehensiveExams) { e.Parent = gameObject; }
		
		Anatomy.Parent = gameObject;
		Ultrasound.Parent = gameObject;
	}
}
