/*
 * A TemplateBase subclass that adds no members of its own.
 */
using UnityEngine;

namespace Models.Interactive
{
    public class EmptyTemplate : TemplateBase
    { 
    }
}
