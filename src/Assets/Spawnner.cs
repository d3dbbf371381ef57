/*
 * Spawns zombies at tagged spawn points that the player cannot see directly. It first instantiates
 * up to the maximum count, then repeatedly reactivates one inactive zombie per interval.
 * FindSpawnPositionNumber picks the point and returns it through posNumG, which Start resets to -1
 * and polls until the value changes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Spawnner : MonoBehaviour
{
	private float interval;
	public GameObject[] zombie;
	public Transform[] pos;
	private int layerMask;
	private int posNumG;
	public Spawnner()
	{
		interval = 2f;
		// -257 has every bit set except bit 8, so the linecast ignores layer 8.
		layerMask = -257;
	}
	public virtual IEnumerator Start()
	{
		yield return null;
		GameObject[] spawnners = GameObject.FindGameObjectsWithTag("Spawnner");
		pos = new Transform[spawnners.Length];
		{
			int j = 0;
			while (j < pos.Length)
			{
				pos[j] = spawnners[j].transform;
				j++;
			}
		}
		{
			int i = 0;
			while (i < GameManager.zomMaxCount)
			{
				posNumG = -1;
				StartCoroutine(FindSpawnPositionNumber());
				while (posNumG == -1)
				{
					yield return null;
				}
				Instantiate(zombie[Random.Range(0,zombie.Length)],pos[posNumG].position,Quaternion.identity);
				GameManager.instZomCount++;
				yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
				i++;
			}
		}
		GameManager.FindZombies();
		while (true)
		{
			bool cullZom = false;
			{
				int i = 0;
				// Checks one zombie per frame and stops at the first inactive one, so each
				// interval respawns at most one zombie.
				while (!(cullZom))
				{
					if (!GameManager.zombies[i].gameObject.active)
					{
						posNumG = -1;
						StartCoroutine(FindSpawnPositionNumber());
						while (posNumG == -1)
						{
							yield return null;
						}
						// Holds the respawn while the live count is at or above zomDeadLmt.
						while (GameManager.instZomCount >= GameManager.zomDeadLmt)
						{
							yield return null;
						}
						GameManager.zombies[i].position = pos[posNumG].position;
						GameManager.zombies[i].gameObject.active = true;
						GameManager.zombies[i].gameObject.SendMessage("Restart");
						GameManager.instZomCount++;
						cullZom = true;
					}
					i++;
					if (GameManager.zombies.Length == i)
						cullZom = true;
					yield return null;
				}
			}
			yield return new WaitForSeconds(interval);
		}
	}
	public virtual IEnumerator FindSpawnPositionNumber()
	{
		bool findPos = true;
		int num = 0;
		
		while (findPos)
		{
			yield return null;
			num = Random.Range(0,pos.Length);
			RaycastHit hit;
			// A hit means some collider blocks the line from the player, so the point is accepted;
			// a clear line rejects it, and another random point is tried on the next frame.
			if  (Physics.Linecast(GameManager.playerTf.position,pos[num].position,out hit, layerMask) )
			{
				findPos = false;
				Debug.DrawLine(pos[num].position,GameManager.playerTf.position,Color.red,2);
			}
			else
			{
				Debug.DrawLine(pos[num].position,GameManager.playerTf.position,Color.green,2);
			}
		}
		posNumG = num;
	}
}
