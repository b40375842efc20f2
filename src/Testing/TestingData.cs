/*
 * Holds test values for pets and aliens and keeps them as XML in temp.ts under the persistent data
 * path. The constructor loads that file if it exists and otherwise starts empty. Each setter
 * stores one array and then rewrites the whole file. A getter that returns null means no values
 * were stored for that entry.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Testing{

	[System.Serializable]
	public class TestingParameter
	{
		public float[][] petParameter;
		public float[][] alienParameter;
		public float[]
		sylvesterParameter_f1,
		sylvesterParameter_f2;
		public TestingParameter(){
			// There are 24 pet and 15 alien slots, indexed by enum value. A larger enum value
			// throws IndexOutOfRangeException.
			petParameter = new float[24][];
			alienParameter = new float[15][];
		}
	}

	public class TestingData
	{
		public TestingParameter parameters;

		public TestingData(){
			if(File.Exists(Application.persistentDataPath + "/temp.ts")){
				XmlSerializer xs = new XmlSerializer(typeof(TestingParameter));
				FileStream file = File.Open(Application.persistentDataPath + "/temp.ts",FileMode.Open);
				try {
					XmlReaderSettings settings = new XmlReaderSettings ();
					// DTDs are rejected and no external resolver is used while reading the file.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					using (XmlReader reader = XmlReader.Create (file, settings)) {
						parameters = (TestingParameter)xs.Deserialize(reader);
					}
				} catch (InvalidOperationException) {
					parameters = new TestingParameter ();
				}
				file.Close();
			}else{
				parameters = new TestingParameter ();
			}
		}

		public float[] GetParameter(PetName petName){
			int i = (int)petName;
			return parameters.petParameter [i];
		}
		public float[] GetParameter(EnemyName alienName){
			int i = (int)alienName;
			return parameters.alienParameter [i];
		}
		/// <summary>
		/// Level 1 maps to the f2 array, level 2 to f1, and any other level to alien slot 0.
		/// </summary>
		public float[] GetParameter_Sylvester(int level){
			if (level == 1)
				return parameters.sylvesterParameter_f2;
			if (level == 2)
				return parameters.sylvesterParameter_f1;
			int i = 0;
			return parameters.alienParameter [i];
		}

		public void SetParameter(PetName petName, float[] newParameter){
			int i = (int)petName;
			parameters.petParameter [i] = newParameter;
			SaveTestingData ();
		}
		public void SetParameter(EnemyName alienName, float[] newParameter){
			int i = (int)alienName;
			parameters.alienParameter [i] = newParameter;
			SaveTestingData ();
		}
		public void SetParameter_Sylvester(int level, float[] newParameter){
			if (level == 1) {
				parameters.sylvesterParameter_f2 = newParameter;
			} else if (level == 2) {
				parameters.sylvesterParameter_f1 = newParameter;
			} else {
				int i = 0;
				parameters.alienParameter [i] = newParameter;
			}
			SaveTestingData ();
		}

		public void SaveTestingData(){
			XmlSerializer xs = new XmlSerializer (typeof(TestingParameter));
			// File.Create replaces any existing file.
			FileStream file = File.Create (Application.persistentDataPath + "/temp.ts");
			xs.Serialize (file, parameters);
			file.Close ();
		}
		/// <summary>
		/// Deletes the file; values already loaded into parameters stay in memory.
		/// </summary>
		public void DeletePlayerData(){
			if (File.Exists (Application.persistentDataPath + "/temp.ts")) {
				File.Delete (Application.persistentDataPath + "/temp.ts");
			}
		}
	}
}
