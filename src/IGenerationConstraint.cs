/// <summary>
/// Declares generation constraints that score a section definition, prepare it, pre-check candidate
/// rooms, and report hardness and priority.
/// </summary>
public interface IGenerationConstraint
{
	int EvaluateConstraint( SectionDefinition sectionDefinition );
	void SetupDefinition( SectionDefinition sectionDefinition );
	bool PreEvaluate( SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom );
	bool IsHardConstraint();
	int GetPriority();
}
