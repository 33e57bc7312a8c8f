/*
 * Plain data for a friend: uid, online, head, state, nick and shared play totals.
 */
using System;

public class FriendInfo
{
    public Int32 uid;
    public int online;
    public int head;
    public int state;
    public string nick;
    public int playnum;
    public double playcost;
    public double playscore;
    public int togethernum;
    public double togethercost;
}
