using System.IO;
using Xunit;

/// <summary>Jobs 1 to 4: the start, profiles, options, credits and exit.</summary>
public class MenuTests
{
	[Fact]
	public void StartWithNoProfileOpensProfilesAndEnterName()
	{
		using (var s = new Session())
		{
			var output = s.Run("show\nquit\n");
			Assert.Contains("button ProfilesOk", output);
			Assert.Contains("field NameField", output);
		}
	}
}
