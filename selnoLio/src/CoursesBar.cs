/*
 * Lays out one icon per course in a centred horizontal row, replacing any earlier icons. The two
 * bar end caps move outward to frame the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoursesBar : MonoBehaviour {

	public Image BarStart;
	public Image BarEnd;

	public List<GameObject> CourseIcons = new List<GameObject>();

	public void InitCourseBar(List<string> courseStrList)
	{	
		//如果之前有课程表，清空就课程表
		if (CourseIcons.Count > 0)
		{
			foreach(GameObject go in  CourseIcons)
			{
				Destroy(go);
			}
			CourseIcons.Clear();
		}

		int courseCnt = courseStrList.Count;
		// The caps sit 40 units beyond the outermost icon centres. For 3 courses the icons land at
		// -55, 0 and 55, and the caps at -95 and 95.
		BarStart.transform.localPosition = new Vector3(-40 - (courseCnt - 1) * 27.5f, 0, 0);
		BarEnd.transform.localPosition = new Vector3(40 + (courseCnt - 1) * 27.5f, 0, 0);


		//依次添加科目
		for (int i = 0; i < courseCnt; ++i)
		{
			//increase the Course Icon
			GameObject go = Instantiate<GameObject>(Resources.Load<GameObject>("ArenaMatch/CourseBarItem"));
			var strUrl = "Subject/" + "Tournament_pk_course_" + courseStrList[i];
			Debug.Log("courseStrList[idx] is " + courseStrList[i]);
			go.GetComponent<Image>().sprite = Resources.Load<Sprite>(strUrl);
			
			//有父节点
			go.transform.SetParent(gameObject.transform);
			go.transform.localScale = new Vector3(1, 1, 1);

			//设置位置
			go.transform.localPosition = new Vector3((courseCnt - 1) * (-27.5f) + i * 55, 0, 0);

			//增加到列表里
			CourseIcons.Add(go);

		}

		// Moving both caps to the end of the sibling order draws them above the new icons.
		BarStart.transform.SetAsLastSibling();
		BarEnd.transform.SetAsLastSibling();
	}
}
