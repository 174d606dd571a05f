/*
 * Serializable record pairing an integer id with a company string.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class CompanyData
{
    public int id;
    public string company;
}
