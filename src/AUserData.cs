/*
 * Serializable abstract base that holds a user's id, name and picture. Outside code can only read
 * them. Subclasses and code in the same assembly set them through the protected internal setters,
 * and the parameterless constructor leaves all three null.
 */
using System;
using UnityEngine;
using VELMENIX.Util;

[Serializable]
public abstract class AUserData
{
	private string m_userId = null;
	private string m_userName = null;
	private Texture2D m_userPicture = null;
	
	public AUserData()
	{ }
	
	public AUserData(string userId)
	{
		m_userId = userId;
	}
	
	public string userId
	{
		get { return m_userId; }
	}
	
	public string userName
	{
		get { return m_userName; }
	}
	
	public Texture2D userPicture
	{
		get { return m_userPicture; }
	}
	
	protected internal void SetTexture(Texture2D texture)
	{
		m_userPicture = texture;
	}
	
	protected internal void SetUserName(string userName)
	{
		m_userName = userName;
	}
	
	protected internal void SetUserId(string userId)
	{
		m_userId = userId;
	}
}
