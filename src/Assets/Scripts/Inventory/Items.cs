/*
 * Serializable container that pairs animal types with their level info and powerup types with
 * theirs, through two concrete dictionary subclasses.
 */
using System;
using AdvancedInspector;
using _WildCity.Data;

[Serializable]
public class Items
{
    public AnimalDict Animals = new AnimalDict();
    public PowerupDict Powerups = new PowerupDict();

    [Serializable]
    public class AnimalDict : UDictionary<AnimalType, PlayerInventory.AnimalLevelInfo>
    {

    }

    [Serializable]
    public class PowerupDict : UDictionary<PowerupType, PlayerInventory.ItemLevelInfo>
    {

    }
}
