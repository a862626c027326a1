/// <summary>School grade, cast from grade / 10 of the account data; UserData.GradeStr names it.</summary>
public enum Grade
{
	UnselectGrade = 0,
	Grade1,
	Grade2,
	Grade3,
	Grade4,
	Grade5,
	Grade6,
	Grade7,
	Grade8,
	Grade9
}

/// <summary>School term, cast from grade % 10; UserData.TermStr names it.</summary>
public enum Term
{
	UnselectTerm = 0,
	FirstTerm,
	SecondTerm,
	WholeYear
}

/// <summary>A question's course, cast from the match config's question_course (0..28).</summary>
public enum Course
{
}
