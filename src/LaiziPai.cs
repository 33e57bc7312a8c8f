/*
 * Builds and shows the laizi tiles for four seats. Each seat gets four hidden tile instances under
 * its own key point, laid out in two layers of two. Awake locates the key points, and Start
 * creates the tiles and applies the saved back color. ShowLaizi or RecShowLaiziGang later reveal
 * the tiles one by one with a tile value.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaiziPai : PaiArr
{
		const int cnLzLayerNum = 2;
		const int cnlzPaiNum = 2;

		Transform selfTran;

		/// <summary>
		/// One list per seat, 0 to 3. Each list holds exactly four tiles once Start has run and is
		/// null before that.
		/// </summary>
		List<Majiang>[] AllLaiziPai = new List<Majiang>[4];
		/// <summary>
		/// Local offsets shared by every seat, indexed by layer * cnlzPaiNum + slot.
		/// </summary>
		Vector3[] allLaiziPaiPos = new Vector3[4];

		Transform[] lzKeyPoint = new Transform[4];

		/// <summary>
		/// Key points are found here so they exist before Start parents the new tiles to them.
		/// </summary>
		void Awake ()
		{
				selfTran = transform;
				InitKeyPoint ();
		}

		void Start ()
		{
				for (int i = 0; i < 4; i++) {
						AllLaiziPai [i] = new List<Majiang> ();
				}

				InitAllPos ();
				InitAllPai ();
				SetBackColor (PlayerPrefs.GetInt ("gahhmajiang_Pai", 0));

		}

		void InitKeyPoint ()
		{
				Transform kp = selfTran.FindChild ("keypoint");
				kp.gameObject.SetActive (true);

				for (int i = 0; i < 4; i++) {
						lzKeyPoint [i] = kp.FindChild ("trans_Laizi_" + i);
				}
		}

		void InitAllPos ()
		{
				for (int i = 0; i < cnLzLayerNum; i++) {
						for (int j = 0; j < cnlzPaiNum; j++) {
								int index = i * cnlzPaiNum + j;
						
								// The second tile of a layer is shifted by -yoffset and each layer
								// by -xoffset. This puts index 0 at zero, 1 at -yoffset, 2 at
								// -xoffset and 3 at -xoffset - yoffset.
								if (j == 1) {
										allLaiziPaiPos [index] = -xoffset * i - yoffset;
								} else {
										allLaiziPaiPos [index] = -xoffset * i;
								}
						}
				}
		}

		void InitAllPai ()
		{
				for (int i = 0; i < 4; i++) {
						
						for (int j = 0; j < cnLzLayerNum; j++) {
								for (int k = 0; k < cnlzPaiNum; k++) {
										int index = j * cnlzPaiNum + k;
										GameObject go = Instantiate (PrefPai);
										go.transform.parent = lzKeyPoint [i];
										go.transform.localRotation = Quaternion.identity;
										go.transform.localPosition = allLaiziPaiPos [index];

										Majiang pai = go.GetComponent<Majiang> ();
										// Records the placed position as the tile's reference
										// position. Tiles start hidden, with no laizi, pizi or
										// shadow flags.
										pai.LocalPos = pai.transform.localPosition;
										pai.Visible = false;
										pai.isCanting = false;

										pai.isLaizi = false;
										pai.IsPizi = false;
										pai.ShowLaizEffect = false;
										pai.ShowNormalShadow = false;

										pai.ReColor ();
										AllLaiziPai [i].Add (pai);
								}
						}

				}
		}

		public void Init ()
		{
				// Stops this component's coroutines, then calls Init and ReColor on every existing
				// tile rather than creating new ones.
				StopAllCoroutines ();
				for (int i = 0; i < 4; i++) {
						for (int j = 0; j < AllLaiziPai[i].Count; j++) {
								Majiang pai = AllLaiziPai [i] [j];
								pai.Init ();
								pai.ReColor ();
						}				
				}
		}

		public void SetBackColor (int index)
		{
				for (int i = 0; i < 4; i++) {
						// Skips seats whose list is still null, so this can run before Start has
						// built the tiles.
						if (AllLaiziPai [i] != null) {
								for (int j = 0; j < AllLaiziPai[i].Count; j++) {
										Majiang pai = AllLaiziPai [i] [j];
										pai.BackColorIndex = index;
								}				
						}

				}
		}

		/// <summary>
		/// Reveals the first hidden tile of seat index with value val. If all four are already
		/// visible, nothing changes. index must be 0 to 3.
		/// </summary>
		public void ShowLaizi (byte index, byte val)
		{
				for (int j = 0; j < AllLaiziPai[index].Count; j++) {
						Majiang pai = AllLaiziPai [index] [j];

						if (pai.Visible == false) {
								pai.isLaizi = true;
								pai.PlayShaoguang = false;
								pai.PaiVal = val;
								pai.ShowNormalShadow = true;
								pai.SetShadowInBack ();
								pai.Visible = true;
								break;
						}
				}

		}

		public void RecShowLaiziGang (List<byte>[] laiziGang)
		{

				// Element i lists the values for seat i, each passed in order to ShowLaizi, so at
				// most four values per seat can appear.
				for (int i = 0; i < laiziGang.Length; i++) {
						for (int j = 0; j < laiziGang[i].Count; j++) {
								ShowLaizi ((byte)i, laiziGang [i] [j]);
						}

				}

		}
}
