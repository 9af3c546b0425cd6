using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;

namespace VMS
{
	/// <summary>
	/// What a score keeps besides its pages; older scores are this class written by BinaryFormatter.
	/// </summary>
	[Serializable]
	public class ScoreData
	{
		// page files
		public ArrayList A16 = new ArrayList();
		// snapshots (ScrollData)
		public ArrayList B16 = new ArrayList();
		// auto-scroll counts (UInt32)
		public ArrayList C16 = new ArrayList();
		// version
		public string D16 = "2.0";
		// start snapshot
		public int E16;
		// the five metronome options
		public int F16;
		public int G16;
		public bool H16;
		public bool I16;
		public int J16;
		// audio file and its sections
		public string K16 = "";
		public ArrayList M16 = new ArrayList();
		// display scale
		public double N16 = 1;
		// the annotations of each page
		public Annotation.PageAnnotationList O16 = new Annotation.PageAnnotationList();
		// starting snapshot of the timings, -1 until recorded
		public int P16 = -1;
		// scroll speed
		public int Q16;

		public void Dispose()
		{
			A16.Clear();
			B16.Clear();
			C16.Clear();
			M16.Clear();
		}

		// Lets BinaryFormatter make only the types a score holds, so a score file can't make any other object.
		public class Binder : SerializationBinder
		{
			static readonly Type[] types = { typeof(ScoreData), typeof(ScrollData), typeof(Section), typeof(ArrayList),
				typeof(Annotation.PageAnnotationList), typeof(Annotation.PageAnnotation), typeof(Annotation.Shape),
				typeof(Point), typeof(FontStyle), typeof(GraphicsUnit), typeof(object), typeof(string), typeof(UInt32) };

			public override Type BindToType(string assemblyName, string typeName)
			{
				Type t = Array.Find(types, x => x.FullName == typeName.Replace("[]", ""));
				if(t == null)
					throw new SerializationException("A score file holds no " + typeName);
				return typeName.EndsWith("[]") ? t.MakeArrayType() : t;
			}
		}
	}
}
