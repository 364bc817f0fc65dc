/// <summary>
/// Exposes five public string constants and holds no other state or behaviour.
/// </summary>
public class Bamboo
{
   public const string VERSION = "149";
   public const string DATE = "2013-08-06T15:33:37.941+01:00";
   public const string PLAN = "LEGHBN Web";
   public const string PROJECT = "LEGO Hero Brain 2013";
   public const string JOB = "Default Job";
}
