/*
 * Loads quiz questions from the server and hands them out one after another. GetQuestions joins
 * the bank names into a comma list on the getquestions URL and runs onGetQuestions as a coroutine
 * on GameDoor's instance. On success the coroutine replaces the stored list and emits one of two
 * loaded messages; on error it hides the waiting dialog and shows an error box. QuestionData
 * splits its "content" on "||" and reads prefixed parts, and AnswerData does the same for each
 * answer string. GetNextQuestion then cycles through the stored list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Collections;

public class AnswerData
{
    public string Answer = string.Empty;
    public string ImgFileName = string.Empty;

    /// <summary>
    /// Text after the first colon is kept, so "T:a:b" gives Answer "a:b", and "IMG:x.png" fills
    /// only ImgFileName. A string with neither prefix becomes the answer text whole.
    /// </summary>
    public AnswerData(JsonData data)
    {
        string content = (string)data;
        if (content.StartsWith("T:"))
        {
            Answer = content.Substring(content.IndexOf(":") + 1);
        }
        else if (content.StartsWith("IMG:"))
        {
            ImgFileName = content.Substring(content.IndexOf(":") + 1);
        }
        else
        {
            Answer = content;
        }
    }
}

public class QuestionData
{
    public enum AnswerForm
    {
        UnSelect,
        Matrix2x2Text,
        Matrix2x2Image,
        Matrix1x4Image,
    };

    public enum QuestForm
    {
        UnSelect,
        LeftTextRightImg,
        LeftImgRightText,
    }

    public int Id;
    public int Discipline;

    public bool IsHint;
    public bool IsItem;

    public int Difficult; //考题难度
    public string Question = string.Empty;

    public string ImgFileName = string.Empty;
    public string AudioFileName = string.Empty;

    public List<AnswerData> Answers = new List<AnswerData>();
    public int Answer = -1;
    /// <summary>
    /// Zero-based index into Answers, taken from the one-based "correct" field; it stays 0 when the
    /// field is absent.
    /// </summary>
    public int Correct;

    public string Author = string.Empty;	//作者
    public string AuthorHead = string.Empty;	//头像图片

    public QuestForm QuestFormation;
    public AnswerForm AnswerFormation;


    public string Tips = string.Empty;


    public QuestionData(JsonData data)
    {
        Debug.Log("new QuestData");
        // The keys "id", "content", "tips", "author", "discipline_id" and "answers" are read
        // without a key check, unlike "difficult", "correct", "question_form" and "answer_form".
        Id = (int)data["id"];

        if (data.Keys.Contains("difficult"))
        {
            Difficult = (int)data["difficult"];
        }

        string content = (string)data["content"];

        // For example, "T:What is this?||IMG:q1.png||VOC:q1.mp3" fills Question, ImgFileName and
        // AudioFileName. A later text part overwrites an earlier one in Question.
        string[] parts = System.Text.RegularExpressions.Regex.Split(content, "\\|\\|", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        foreach (var part in parts)
        {
            if (part.StartsWith("T:"))
            {
                Question = part.Substring(part.IndexOf(":") + 1);
            }
            else if (part.StartsWith("IMG:"))
            {
                ImgFileName = part.Substring(part.IndexOf(":") + 1);
            }
            else if (part.StartsWith("VOC:"))
            {
                AudioFileName = part.Substring(part.IndexOf(":") + 1);
            }
            else
            {
                Question = part;
            }
        }

        Tips = (string)data["tips"];
        Author = (string)data["author"];

        Discipline = (int)data["discipline_id"];

        if (data.Keys.Contains("correct"))
        {
            // A server value of 1 becomes index 0.
            Correct = ((int)data["correct"]) - 1;
        }

        if (data.Keys.Contains("question_form"))
        {
            // 0 maps to UnSelect; a number with no named member is kept as that number.
            QuestFormation = (QuestForm)((int)data["question_form"]);
        }

        if (data.Keys.Contains("answer_form"))
        {
            AnswerFormation = (AnswerForm)((int)data["answer_form"]);
        }

        Answers.Clear();
        for (int i = 0; i < data["answers"].Count; i++)
        {
            Debug.Log("new Answer" + data["answers"][i]);
            Answers.Add(new AnswerData(data["answers"][i]));
        } //done for
    } //end QuestionData(JsonData data)
} //end class QuestionData


public class QuestionManager
{
    public static QuestionManager Instance = new QuestionManager();

    /// <summary>
    /// Raised before each read, so with three questions the calls return indexes 1, 2, 0, 1 and so
    /// on. Loading a new list does not reset it.
    /// </summary>
    int m_questionIndex = 0;

    List<QuestionData> questDatas = new List<QuestionData>();

    public QuestionManager()
    {
    }

    public int Count
    {
        get
        {
            return questDatas.Count;
        }
    }

    public void GetQuestions(List<string> questionBanks, bool isZSMatch)
    {
        // Banks ["a","b"] give a URL ending in "/getquestions?guanqia=a,b".
        string reqUrl = selnoLio.GameDataPool.s_ud.HttpURL + "/getquestions?guanqia=";

        //请求网络数据

        for (int i = 0; i < questionBanks.Count; ++i)
        {
            if (i != 0)
                reqUrl += ",";
            reqUrl += questionBanks[i];
        }

        Debug.Log("GetQuestion url is" + reqUrl);

        // The request starts when the WWW object is created; the coroutine below waits for it on
        // GameDoor's MonoBehaviour.
        WWW www = new WWW(reqUrl);

        GameDoor.Instance.StartCoroutine(onGetQuestions(www, isZSMatch));
    }

    public IEnumerator onGetQuestions(WWW www, bool isZSMatch)
    {
        // Suspends the coroutine until the download finishes or fails.
        yield return www;

        if (null != www.error)
        {
            selnoLio.HttpClient.PrintRespondError("onGetQuestions", www.error);
            selnoLio.dlg_wating.Instance.Show(false);
            selnoLio.dlg_msgbox.Instance.ShowMsgErrorBox(false, "网络连接错误\n请点击确定后重试", www.error, selnoLio.HttpClient.OnDealWithConnectFailureDoNothing);
            // On error the stored questions are left as they were and no loaded message is sent.
            yield break;
        }

        Debug.Log("onGetQuestions content is" + www.text);
        questDatas.Clear();

        JsonData json = JsonMapper.ToObject(www.text);
        JsonData questions = json["questions"];
        for (int i = 0; i < questions.Count; i++)
        {
            QuestionData data = new QuestionData(questions[i]);
            questDatas.Add(data);
        }

        // The caller's flag decides which message tells listeners that the questions are ready.
        if (isZSMatch)
        {
            selnoLio.MsgManager.EmitMsg(selnoLio.MSG_TYPE0.LOADED_ZSQUESTION);
        }
        else
        {
            selnoLio.MsgManager.EmitMsg(selnoLio.MSG_TYPE0.LOADED_QUESTION);
        }
    }// end onGetQuestions

    public QuestionData GetNextQuestion()
    {
        // Returns null when nothing has been loaded, so callers must check for it.
        if (questDatas.Count == 0)
        {
            return null;
        }

        m_questionIndex++;
        if (m_questionIndex >= questDatas.Count)
        {
            m_questionIndex = 0;
        }

        return questDatas[m_questionIndex];
    }
}// end class QuestionManager
