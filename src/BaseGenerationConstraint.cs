/*
 * Default constraint component: each member is virtual and neutral. It scores every section 0, is
 * soft, accepts every candidate room, needs no setup and has priority 0.
 */
using UnityEngine;

public class BaseGenerationConstraint : MonoBehaviour, IGenerationConstraint
{
	public virtual int EvaluateConstraint(SectionDefinition sectionDefinition)
	{
		return 0;
	}

	public virtual bool IsHardConstraint()
	{
		return false;
	}

	public virtual bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
	{
		return true;
	}

	public virtual void SetupDefinition(SectionDefinition sectionDefinition)
	{
	}

	public virtual int GetPriority()
	{
		return 0;
	}
}
