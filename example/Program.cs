using System;

public static class Program
{
	public static void Main()
	{
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
		}
	}
}
