using System;
namespace CSPLibNET2 {

/// <summary>
/// Class for all ISO 8824 ASN.1 time types (GeneralizedTime, UTCTime)
/// GeneralizedTime ::= [UNIVERSAL 24] VisibleString
/// UTCTime ::= [UNIVERSAL 23] VisibleString
/// </summary>
public class Time : AnyString {

  /// <summary>
  /// Accepts both time types on decoding and defaults to GeneralizedTime.
  /// </summary>
  public Time() : base(1<<TAG_GeneralizedTime | 1<<TAG_UTCTime, TAG_GeneralizedTime) {}

  /// <summary>
  /// You must tell it which time you want
  /// </summary>
  public Time(bool generalized) : 
    base(generalized ? (1<<TAG_GeneralizedTime) : (1<<TAG_UTCTime),
	 generalized ? TAG_GeneralizedTime : TAG_UTCTime ) {}
  /// <summary>
  /// The clone gets the default both-types setting, not this instance's tag or value.
  /// </summary>
  public override Object Clone() { return new Time(); }
    
  /// <summary>
  /// set the time
  /// </summary>
  public void setValue(string t) {
    value = t;
    // Marks the token as changed after the value is replaced.
    this.updated();
  }

  /// <summary>
  /// get the time stored (in proper format already) as a string
  /// </summary>
  public string getValue() { return value; }

  /// <summary>
  /// Get the time in java.util.Calendar - compatible format which
  /// resembles Cal.this.getTime().toString() - has the timezone at the end.
  /// The inverse operator from Java to ASN.1 time formats is:
  /// Cal.getInstance(); Cal.setTimeInMilliseconds(String y)
  /// Where: String y = x.substring(0,x.length()-8) + x.substring(x.length()-3) + "00";
  /// x above is the output of Cal.this.getTime().toString();
  /// </summary>
  public string getTime() {
    string retval = value;
    if (hastag == TAG_UTCTime) {
      // Two-digit years below 50 are taken as 20xx and the rest as 19xx, so "491231..." becomes
      // 2049 and "500101..." becomes 1950.
      retval = ((retval[0] < '5') ? "20":"19" ) + retval;
      // Lengths are counted after the century is prefixed, so 13 means a 10-digit time plus 'Z'
      // with no seconds; "00" is added as the seconds.
      if (retval.Length==13 ) {	// yymmddhhmmssZ : without seconds
	return retval.Substring(0,12)+"00"+"GMT+00:00";
      } else if (retval.Length==15) {// yymmddhhmmss'Z'
	return retval.Substring(0,14)+"GMT+00:00";
      } else if (retval.Length==19) {// yymmddhhmmss'+-'hhmm
	// For an offset form "+0130", the sign and hours are followed by ':' and the minutes, giving
	// "GMT+01:30".
	return retval.Substring(0,14)+"GMT"+retval.Substring(14,3)+":"+retval.Substring(17,2);
      }
    } else {	// it's Generalized_time : 19xx|2xxx 01-12 01-31 00-23 00-59 00-59,00.00-59.99,add Z|[+-]hhmm
      // 'Z' is kept and the GMT suffix is appended after it.
      if (retval[retval.Length-1]=='Z') // add GMT+00:00
	return retval.Substring(0,retval.Length)+"GMT+00:00";
      else {
	// First checks for a four-digit offset "[+-]hhmm" at the end, then for a two-digit "[+-]hh".
	int loc = retval.Length-5;
	char c = retval[loc];
	if (c == '-' || c == '+')	// ...[+-]hhmm
	  return retval.Substring(0,loc)+"GMT"+retval.Substring(loc,3)+":"+retval.Substring(loc+3);
	loc = retval.Length-3;
	c = retval[loc];
	if (c == '-' || c == '+')	// [-+]hh
	  return retval.Substring(0,loc)+"GMT"+retval.Substring(loc )+":00";
      }
    }
    // A value matching none of the forms is returned unchanged, or with only its century added for
    // UTCTime.
    return retval;
  }

  /// <summary>
  /// get the Canonical time where TZ=GMT (+/-)HH:MM:(SS)
  /// </summary>
  public string getLocalTime() {
    // Keeps everything up to and including the first 'G', which begins the appended "GMT".
    string local = getTime();
    return local.Substring(0, local.IndexOf('G') + 1 );
  }

  public DateTime getDate() {
    // Reads only the first 14 characters as yyyyMMddHHmmss and drops the zone, so the result is
    // not shifted to UTC.
    string timeString = getTime();
    return(new DateTime(Codec.StringToInt( timeString.Substring(0, 4) ),
			Codec.StringToInt( timeString.Substring(4, 2)),
			Codec.StringToInt( timeString.Substring(6, 2)),
			Codec.StringToInt( timeString.Substring(8, 2)),
			Codec.StringToInt( timeString.Substring(10, 2)),
			Codec.StringToInt( timeString.Substring(12, 2))));
  }
} // TIME class
} // namespace
