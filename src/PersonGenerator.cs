/*
 * Builds a roster of random people and hands it to the game. GeneratePeople draws each person's
 * data in GeneratePerson, creates an instance of personPrefab under personParent, and copies the
 * data onto that instance's Person component with TransferCharacterInfo, which also collects the
 * component in generatedPeople. That list becomes game.people before item generation and the
 * battle start are called.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonGenerator : MonoBehaviour
{
    public string[] firstNames;
    public string[] lastNames;
    public string[] allTraits;
    public Sprite[] headshots;
    public int minAge;
    public int maxAge;
    public int minStat;
    public int maxStat = 50;
    public int numToMake;
    public int numTraits;
    public List<Person> generatedPeople;
    public Transform personParent;
    public GameObject personPrefab;
    public GameHandler game;
    public List<GameObject> generatedObjects;


    public void GeneratePeople(int numTo)
    {
        numToMake = numTo;

        // The count runs down from numTo to 1, so personID = numToMake - i rises from 0: with
        // numTo 3 the IDs are 0, 1 and 2.
        for (int i = numTo; i > 0; i--)
        {
            Person p = GeneratePerson();
            
            GameObject newPerson = Instantiate(personPrefab, personParent);
            generatedObjects.Add(newPerson);
            
            p.personID = numToMake - i;
            TransferCharacterInfo(newPerson.GetComponent<Person>(), p, "SetLightUI", true);
        }
        
        //Set Game date to new people
        game.people = generatedPeople;
        game.itemGenerator.GenerateItems(game.numItems);

        game.battle.Initiate();
    }

    Person GeneratePerson()
    {
        Person newPerson = new Person();
        
        newPerson.game = game;

        newPerson.firstName = firstNames[GenNum(0, firstNames.Length)];
        newPerson.lastName = lastNames[GenNum(0, lastNames.Length)];
        // Random.Range with ints excludes the upper bound, so ages run from minAge to maxAge - 1,
        // stats from minStat to maxStat - 1 (up to 49 with the default maxStat), and array indexes
        // stay within Length - 1.
        newPerson.age = GenNum(minAge, maxAge);

        // Range(0, 3) yields 0, 1 or 2, one per Gender value, so exactly one branch runs.
        int d = Random.Range(0, 3);

        if (d == 0)
        {
            newPerson.gender = Person.Gender.Male;
        }
        else if (d == 1)
        {
            newPerson.gender = Person.Gender.Female;
        }
        else if (d == 2)
        {
            newPerson.gender = Person.Gender.NonBinary;
        }
        
        newPerson.headshot = headshots[GenNum(0, headshots.Length)];

        newPerson.strength = GenNum(minStat, maxStat);
        newPerson.agility = GenNum(minStat, maxStat);
        newPerson.defence = GenNum(minStat, maxStat);
        newPerson.smarts = GenNum(minStat, maxStat);

        newPerson.traits = new List<string>();

        //generate traits
        for (int i = GenNum(1, numTraits + 1); i > 0; i--)
        {
            //odds that gets more traits
            if (GenNum(0, 3) >= 1)
            {
                // Raising i cancels the decrement at the end of the pass, so a roll of 1 or 2 (2
                // in 3 odds) adds a trait without using up the count; only a roll of 0 brings i
                // closer to 0. Starting at i = 2, the loop needs two rolls of 0 to end, unless a
                // trait already in the list is drawn, which ends it at once and keeps traits free
                // of duplicates.
                i++;
            }
            
            string s = allTraits[GenNum(0, allTraits.Length)];

            //if trait has been generated before, don't add it
            if (newPerson.traits.Contains(s))
            {
                break;
            }
            newPerson.traits.Add(s);
        }
        
        Debug.Log(newPerson.firstName + " " + newPerson.lastName + " was born at the age of " + newPerson.age);

        
        return newPerson;
    }

    int GenNum(int min, int max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// Copies identity and base stats from the data-only person onto the prefab's component;
    /// bonuses, kills and weapons are not copied, and traits ends up as the same list object, not a
    /// copy. With generator true the component is also added to generatedPeople.
    /// </summary>
    public void TransferCharacterInfo(Person newPerson,Person oldPerson, string function, bool generator)
    {
        newPerson.firstName = oldPerson.firstName;
        newPerson.lastName = oldPerson.lastName;
        newPerson.age = oldPerson.age;
        newPerson.headshot = oldPerson.headshot;
        newPerson.personID = oldPerson.personID;
        newPerson.agility = oldPerson.agility;
        newPerson.strength = oldPerson.strength;
        newPerson.defence = oldPerson.defence;
        newPerson.smarts = oldPerson.smarts;
        newPerson.game = oldPerson.game;
        newPerson.gender = oldPerson.gender;
        newPerson.traits = oldPerson.traits;

        if (generator)
        {
            generatedPeople.Add(newPerson.gameObject.GetComponent<Person>());
        }

        newPerson.SetLightUI();
    }

}
