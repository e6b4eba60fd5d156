/*
 * Serializable record of one item: its original and current row and column, a name string and a
 * disappear flag, each written as an XML element.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
namespace Assets.Scripts.Data
{
	[Serializable]
	public class RoundyBank
	{
		[XmlElement]
		public int OriRow;
		[XmlElement]
		public int OriCol;
		[XmlElement]
		public int Row;
		[XmlElement]
		public int Col;
		[XmlElement]
		public string jewName;
		[XmlElement]
		public bool IsDisappear;
	}
}
