/*
 * Button callback that opens a fixed web address in the system browser.
 */
using UnityEngine;

namespace TalroDor.XXXXXXXXXX
{
	public class OpenMoreGames : MonoBehaviour
	{
		public void OnClicked()
		{
			Application.OpenURL( "http://u3d.as/9cs" );
		}
	}
}
