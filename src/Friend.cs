/*
 * Plain data holder for a friend's user id, name, score and isMe flag.
 */
using UnityEngine;

public class Friend{

  public string userid;
  public string name;
  public int score;
  public bool isMe;
}
