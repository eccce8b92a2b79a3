using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "Game" object: team lists, battle settings, shared sounds, damage feeds, fame and the
/// player's army.
/// </summary>
public class sc_game : MonoBehaviour
{
    public bool pause;
    public Transform _camera;
    public bool navmesh;
    public ClassTransformList[] team_units;
    public ClassTransformList[] team_siege;
    public Transform target_point;
    public ClassAudioClip[] sound_damage;
    public AudioClip[] sound_horse_death;
    public gui_damage damage_player;
    public gui_damage damage_enemy;
    public int fame;
    public List<ClassSolder> solder = new List<ClassSolder>();
    public int solder_max;

    public void AddFame(int _fame)
    {
        fame += _fame;
    }

    /// <summary>
    /// Adds a recruit to the army; false when the army is full.
    /// </summary>
    public bool AddSolder(int _clan, int _type)
    {
        if (solder.Count >= solder_max)
        {
            return false;
        }

        solder.Add(new ClassSolder { clan = _clan, type = _type });
        return true;
    }
}
