/*
 * Task row holding comma-separated head id and name id lists, which are parsed again on each
 * property read into a new List. For example, "3,7,9" yields [3, 7, 9]. A null or empty string
 * gives an empty list, while an empty item, as in "3,,7", throws FormatException.
 */
using System;
using System.Collections.Generic;
using Voyage;
using UnityEngine;

[Serializable]
public class Task
{
	public int taskId;

	public int prestige;

	public string availableHeadList;

	public string availableNameList;

	public List<int> HeadIdList {
		get {
			if (string.IsNullOrEmpty(this.availableHeadList)) {
				return new List<int>();
			}
			return new List<int>(Array.ConvertAll<string, int>(this.availableHeadList.Split(new char[] {
				','
			}), (string s) => {
				return int.Parse(s);
			}
			));
		}
	}

	public List<int> NameIdList {
		get {
			if (string.IsNullOrEmpty(this.availableNameList)) {
				return new List<int>();
			}
			return new List<int>(Array.ConvertAll<string, int>(this.availableNameList.Split(new char[]
			{
				','
			}), (string s) => {
				return int.Parse(s);
			}
			));
		}
	}

	public int RandomHeadId()
	{
		List<int> headIdList = this.HeadIdList;
		// Range(0, Count) picks any index with equal chance; on an empty list it returns 0, and
		// the index throws ArgumentOutOfRangeException.
		return headIdList[UnityEngine.Random.Range(0, headIdList.Count)];
	}

	public int RandomNameId()
	{
		List<int> nameIdList = this.NameIdList;
		return nameIdList[UnityEngine.Random.Range(0, nameIdList.Count)];
	}

	public override string ToString()
	{
		return string.Format("[Task]{0}, {1}, {2}, {3}", new object[]
		{
			this.taskId,
			this.prestige,
			this.availableHeadList,
			this.availableNameList
		});
	}
}
