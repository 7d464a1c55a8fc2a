public class RunePrefixStatMasterList : MasterList<RunePrefixStatMasterList, RunePrefixStatEntry>
{
	public RunePrefixStatMasterList() : base("runePrefixStats")
	{

	}
}
