/*
 * A serializable record tying a username and email to a PlayerData object, set through its
 * constructor.
 */
using System;

[Serializable]
public class User
{
    public string username;
    public string email;
    public PlayerData playerData;

    public User(string username, string email, PlayerData playerData)
    {
        this.username = username;
        this.email = email;
        this.playerData = playerData;
    }
}
