/*
 * Mirrors Unity log messages into a timestamped text file under the persistent data path and keeps
 * a short in-memory list of error text. The first instance registers HandleLog, which queues each
 * message. Update later appends the queued lines to the file.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System;
using System.Collections.Generic;

public class OutputLogOnMobile:MonoBehaviour
{
		public static OutputLogOnMobile Instance;
		string outpath ;
		string logName = "/gahhmj_Log_";
	
		void Start ()
		{
				if (Instance != null) {
						return;
				}
				// Replacing '/', ' ' and ':' with '_' turns the current date-time text into a
				// file-name-safe suffix.
				outpath = Application.persistentDataPath + logName + DateTime.Now.ToString ().Replace ('/', '_').Replace (' ', '_').Replace (':', '_') + ".txt";
				
				Application.RegisterLogCallback (HandleLog);
				DontDestroyOnLoad (this.gameObject);
				if (Instance == null) {
						Instance = this;
				}
                
		}
    
		static List<string> mLines = new List<string> ();

		static List<string> mWriteTxt = new List<string> ();
    
		void Update ()
		{
        
				if (mWriteTxt.Count > 0) {
						// Iterates over a snapshot so that removing written lines does not disturb
						// the loop. The file is opened in append mode and closed again for every
						// line.
						string[] pending = mWriteTxt.ToArray ();
						foreach (string line in pending) {
                        
								using (StreamWriter writer = new StreamWriter (outpath, true, Encoding.UTF8)) {
										writer.WriteLine (line);
								}
								mWriteTxt.Remove (line);
                        
						}
				}
		}


		void HandleLog (string logString, string stackTrace, LogType type)
		{
				// Every message is queued for the file; only errors and exceptions also go to the
				// in-memory list, together with their stack trace.
				mWriteTxt.Add (logString);
				//输出错误日志
				if (type == LogType.Error || type == LogType.Exception) {
						Log (logString);
						Log (stackTrace);
				}
		}

		//console output on mobile  
		public static void Log (params object[] objs)
		{
				string text = string.Empty;
				// Joins the arguments' ToString values with ", ".
				for (int i = 0; i < objs.Length; ++i) {
						if (i == 0) {
								text += objs [i].ToString ();
						} else {
								text = text + ", " + objs [i].ToString ();
						}
				}
				if (Application.isPlaying) {
						// Drops the oldest entry once more than 20 are held, so the list keeps at
						// most 21 lines.
						if (mLines.Count > 20) {
								mLines.RemoveAt (0);
						}
						mLines.Add (text);
				}
		}
}
