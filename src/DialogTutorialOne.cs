/*
 * Reuses the DialogSystem behaviour unchanged under a separate component type.
 */
using UnityEngine;

public class DialogTutorialOne : DialogSystem
{
    
}
