/*
 * Plays every AudioSource under this object once, in random order, at random pitches between 0.8
 * and 1.2 and 0.05 to 0.1 seconds apart; DoList stops any running pass before starting a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 震动音类
/// </summary>
public class SoundManager : MonoBehaviour 
{
    public AudioSource[] sounds;

    void Start()
    {

        sounds = GetComponentsInChildren<AudioSource>();
    }

    void Update()
    {
    }

    public void DoList()
    {
        StopCoroutine("PlayList");
        StartCoroutine("PlayList");
    }

    IEnumerator PlayList()
    {
        List<AudioSource> temp = new List<AudioSource>(sounds);
        for (int i = 0; i < sounds.Length; i++)
        {
            int index = Random.Range(0, temp.Count);
            temp[index].pitch = Random.Range(0.8f, 1.2f);
            temp[index].Play();
            // Removing each played source from the copy means none repeats within one pass.
            temp.RemoveAt(index);
            yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
        }
    }
}
