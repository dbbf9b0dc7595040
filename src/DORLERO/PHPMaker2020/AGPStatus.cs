using System;
using ewconvert3;
using System.Windows.Forms;

namespace DORLERO
{
	//Status control
	internal class AGPStatus
	{
		private static ewUtils.Send m_send = (ewUtils.Send)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("41669A64-5DB0-4C45-89D8-1A2506C6FD5C")));
		private static ewUtils.Progress m_progress = (ewUtils.Progress)Activator.CreateInstance(Type.GetTypeFromCLSID
							(new Guid("FF2FB36B-A4F8-4D6D-AB1A-CCFB7AE86076")));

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
				string hWnd = msg;
				m_progress.SetInfo(phWnd, hWnd);
			}
			Application.DoEvents();
		}
		internal void ShowStatus(int lhWnd, string msg)
		{
			string hWnd = msg;
			phWnd = m_progress.ShowProgress((uint)lhWnd, hWnd);
		}
		internal void ShowStatus2(int lhWnd, string msg)
		{
			string hWnd = msg;
			phWnd = m_progress.ShowProgress2((uint)lhWnd, hWnd);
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
				m_progress.SetProgress(phWnd, (short)val);
				m_val = val;
				m_LastRefreshTime = DateTime.Now;
			}
			Application.DoEvents();
		}
		internal void Refresh()
		{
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
