using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helper class to show a stack of messages in a text
/// </summary>
public class TimedTextStack : MonoBehaviour 
{
	private class StackMessage
	{
		public StackMessage(string _msg)
		{
			this.Message = _msg;
		}

		public string Message { get; private set; }
	}

	public TextBackgroundResizer TextBG;
	public float timeEachMessage = 5.0f;
	private float mCurrentTimer = 0.0f;
	private System.Collections.Generic.Queue<StackMessage> mMessageStack = null;

	void Start () 
	{
		this.mMessageStack = new System.Collections.Generic.Queue<StackMessage>();
		this.mCurrentTimer = 0.0f;
		this.ShowNextText();
	}

	void Update () {
		if (this.mCurrentTimer > 0.0f)
		{
			this.mCurrentTimer -= Time.deltaTime;

			if (this.mCurrentTimer <= 0.0f)
			{
				this.ShowNextText();
			}
		}
	}

	/// <summary>
	/// Shows the next text in the queue or hides the message
	/// </summary>
	private void ShowNextText()
	{
		if (this.mMessageStack != null && this.mMessageStack.Count > 0)
		{
			if (!this.TextBG.gameObject.activeSelf)
			{
				this.TextBG.gameObject.SetActive(true);
			}
			StackMessage lMsg = this.mMessageStack.Dequeue();
			this.TextBG.Text = lMsg.Message;

			this.mCurrentTimer = this.timeEachMessage;
		}
		else
		{
			this.TextBG.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Adds a message to the message queue and shows it if it's the first one
	/// </summary>
	public void AddText(string _text)
	{
		if (this.mMessageStack != null)
		{
			this.mMessageStack.Enqueue(new StackMessage(_text));
			if (this.mMessageStack.Count == 1 && this.mCurrentTimer <= 0.0f)
			{
				//the only message, just show it
				this.ShowNextText();
			}
		}
	}
}
