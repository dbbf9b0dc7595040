/*
 * Wraps the ewUtils message and progress helpers for long-running work. ShowStatus or ShowStatus2
 * opens a progress window and keeps its handle in phWnd; DispStatus, SetStatus and Refresh update
 * the window only while that handle is nonzero, and CloseStatus closes it and resets the handle to
 * 0. SendMessage and ExecuteSend target the main form handle of AGPVars.PROJ.
 */
using System;
using System.Windows.Forms;

namespace DORLERO
{
	//Status control
	internal class AGPStatus
	{
		/// <summary>
		/// These are static, so every AGPStatus instance shares the same sender and progress
		/// helper.
		/// </summary>
		private static ewUtils.Send m_send = new ewUtils.Send();
		private static ewUtils.Progress m_progress = new ewUtils.Progress();

		private int phWnd = 0;
		private int m_val = 0;
		private DateTime m_LastRefreshTime = DateTime.FromOADate(0);
		internal AGPStatus()
		{
			phWnd = 0;
			m_val = 0;
			m_LastRefreshTime = DateTime.Now;
		}
		internal int SendMessage(string sText, bool IsError = false)
		{
			return m_send.SendMessage(AGPVars.PROJ.MainFormHandle, sText, IsError);
		}
		internal void ExecuteSend(string sCmd, string sDir) {
			m_send.ExecuteSend(sCmd, sDir, AGPVars.PROJ.MainFormHandle);
		}
		internal string ExecuteCommand(string sCmd, string sDir)
		{
			return m_send.Execute(sCmd, sDir);
		}
		internal void DispStatus(string msg)
		{
			if (phWnd != 0)
			{
				m_progress.SetInfo(phWnd, msg);
			}
			Application.DoEvents();
		}
		internal void ShowStatus(int lhWnd, string msg)
		{
			phWnd = m_progress.ShowProgress((uint)lhWnd, msg);
		}
		internal void ShowStatus2(int lhWnd, string msg)
		{
			phWnd = m_progress.ShowProgress2((uint)lhWnd, msg);
		}
		internal int ShowStatus3(string title, string msg, string buttons)
		{
			return m_progress.ShowProgress3(title, msg, buttons);
		}
		internal bool StatusIsCancelled()
		{
			return AGPVars.PROJ.Cancelled;
		}
		internal void CloseStatus()
		{
			if (phWnd != 0)
			{
				m_progress.CloseProgress(phWnd);
				phWnd = 0;
			}
		}
		internal void SetStatus(int val)
		{
			if (phWnd != 0)
			{
				// Remembering the value and the time lets Refresh resend it later.
				m_progress.SetProgress(phWnd, (short)val);
				m_val = val;
				m_LastRefreshTime = DateTime.Now;
			}
			Application.DoEvents();
		}
		internal void Refresh()
		{
			// Resends the last progress value at most about once a second: a call 1.2 s after the
			// last SetStatus redraws, while one 0.5 s after it only pumps messages.
			if ((DateTime.Now - m_LastRefreshTime).TotalSeconds >= 1)
				SetStatus(m_val);
			Application.DoEvents();
		}
		internal bool IsValidUser()
		{
			return true;
		}
		internal void BringStatusToFront()
		{
			m_progress.BringToFront(phWnd);
		}
		internal string GetGUID()
		{
			return (Guid.NewGuid().ToString("B").ToUpperInvariant());
		}
	}
}
