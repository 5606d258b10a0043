using UnityEngine;

//marks a home that runners without homes of their own run to
public class HomeSteer : MonoBehaviour
{
}
