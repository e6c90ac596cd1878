/*
 * Parses each specialty's level data and indexes it by specialtyId, so every Speciality returned
 * is ready for level lookups.
 */
using System.Collections.Generic;
using Voyage;
using UnityEngine;

public class SpecialityConfig : ConfigWithItemList<Speciality>
{
	private Dictionary<int, Speciality> m_SpecialtyList = new Dictionary<int, Speciality>();

	public override void AfterLoad()
	{
		if (this.ItemList == null || this.ItemList.Count == 0) {
			return;
		}
		using (List<Speciality>.Enumerator enumerator = this.ItemList.GetEnumerator()) {
			while (enumerator.MoveNext()) {
				Speciality current = enumerator.Current;
				// Parse runs before Add, so a row that fails to parse stops loading before it is
				// indexed.
				current.Parse();
				// A repeated specialtyId throws here.
				this.m_SpecialtyList.Add(current.specialtyId, current);
			}
		}
		Debug.Log("speciality config load success......");
	}

	public Speciality GetSpecialityConfig(int specialtyId)
	{
		return this.m_SpecialtyList[specialtyId];
	}

	public Sprite GetSprite(int specialtyId)
	{
		return this.GetSpecialityConfig(specialtyId).Sprite;
	}
}
