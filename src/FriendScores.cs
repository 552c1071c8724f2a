/*
 * Builds a scrolling list of friend scores each time the menu is enabled. OnEnable asks
 * FacebookClass for the scores, which it adds to its own friendList before handing the raw result
 * here. ScoreHandler parses that result again into parallel name, id and score lists. RenderList
 * then copies the hidden template panel once per entry. OnDisable destroys those copies and moves
 * the content back, so each opening rebuilds the list from scratch.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;

public class FriendScores : MonoBehaviour
{
  [SerializeField]
  GameObject panel;

  [SerializeField]
  RectTransform content;

  private List<GameObject> panels;

  List<string> names;
  List<string> userids;
  List<string> scores;

  void OnEnable()
  {
    // The template stays hidden; only its copies are shown.
    panel.SetActive(false);

    if (Facebook.Unity.FB.IsLoggedIn)
	{
		FacebookClass.instance.FetchFriendScores(ScoreHandler);
    }
  }

  void OnDisable()
  {
    if (panels == null)
    {
      return;
    }

    foreach (var instance in panels)
    {
      Destroy(instance);
    }
    // Undoes RenderList's move, so each opening starts from the same place.
    content.Translate(Vector3.up * content.sizeDelta.y / 2.0f);
  }
  
  void ScoreHandler(Facebook.Unity.IGraphResult result)
  {
    Debug.LogFormat("FB Score result: {0}", result.RawResult);

    List<object> scoresList = DeserializeJSON(result.RawResult);

    // The three lists run in parallel, so index i in each belongs to the same entry.
    names = new List<string>();
    userids = new List<string>();
    scores = new List<string>();

    for (int i = 0; i < scoresList.Count; i++)
    {
      var score = (Dictionary<string, object>) scoresList[i];
      var user = (Dictionary<string,object>)score["user"];

      names.Add(user["name"].ToString());
      userids.Add(user["id"].ToString());
      scores.Add(score["score"].ToString());

      Debug.Log(userids[i]);
    }

    RenderList();
  }

  void RenderList()
  {
    panels = new List<GameObject>();

    var height = panel.transform.GetComponent<RectTransform>().sizeDelta.y;
    var desiredHeight = height * names.Count;
    // The content never shrinks below its set height: with 100-unit panels, 3 entries give 300,
    // which becomes 500 if the content is 500 tall.
    desiredHeight = Mathf.Clamp(desiredHeight, content.sizeDelta.y, Mathf.Infinity);
    
    content.sizeDelta = new Vector2(content.sizeDelta.x, desiredHeight);
    // Moves the content down by half its height, which OnDisable undoes.
    content.Translate(Vector3.down * desiredHeight / 2.0f);

    for (int i = 0; i < names.Count; i++)
    {
      var instance = GameObject.Instantiate(panel);
      // Passing false keeps the template's local layout instead of its world position.
      instance.transform.SetParent(panel.transform.parent, false);

      panels.Add(instance);
      
      var instancePanel = instance.GetComponent<FriendScorePanel>();
      // The fields are set before SetActive, so the panel's OnEnable sees them.
      instancePanel.name = names[i];
      
      var intScore = System.Int32.Parse(scores[i]);
      // Scores are shown in thousands with one decimal, so 2345 becomes "2.3km".
      var scoreInKm = intScore / 1000.0;

      instancePanel.score = scoreInKm.ToString("0.0") + "km";
      instancePanel.imageURL = "https://graph.facebook.com/" + userids[i] + "/picture?type=large";

      instance.SetActive(true); 
    }
  }

  static List<object> DeserializeJSON (string response)
  {
    var dict = Json.Deserialize(response) as Dictionary<string, object>;
    object data;
    
    var list = new List<object>();

    // An empty or non-JSON body, as from a failed request, gives no scores.
    if (dict != null && dict.TryGetValue("data", out data))
    {
      list = (List<object>) data;
    }

    return list;
  }
}
