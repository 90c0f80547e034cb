/*
 * Reads settings from text files and edits C# source text at runtime. The LoadValue overloads and
 * TakeEffect scan a file line by line for the first line that starts with a key; LoadValue returns
 * the text after the key and one separator character, either as text or parsed to float, int or
 * bool. LoadPublicValuesFromScript and SavePublicValuesToScript work as a pair on a script under
 * the project's data folder. Loading collects each public float or int initializer into
 * dictionaries keyed by line number and trailing comment, and saving rebuilds the same keys to
 * write edited values back into the initializers. The Extract helpers pull the value and comment
 * text out of one declaration line.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

public class Parser : MonoBehaviour {
	/// <summary>
	/// Checks for color names as substrings in this fixed order and returns the first match, so
	/// "darkblue" gives blue and "blackblue" gives black; matching is case-sensitive, and no match
	/// gives Color.clear.
	/// </summary>
	public static Color ParseColor (string s)
	{
		if (s.Contains ("black"))
			return Color.black;
		if (s.Contains ("blue"))
			return Color.blue;
		if(s.Contains("cyan"))
			return Color.cyan;
		if(s.Contains("gray"))
			return Color.gray;
		if(s.Contains("green"))
			return Color.green;
		if(s.Contains("magenta"))
			return Color.magenta;
		if(s.Contains("red"))
			return Color.red;
		if(s.Contains("white"))
			return Color.white;
		if(s.Contains("yellow"))
			return Color.yellow;
		if(s.Contains("clear"))
			return Color.clear;
		return Color.clear;
	}
	
	/// <summary>
	/// Returns the rest of the first line that starts with field, skipping one character after the
	/// key: with field "speed", the line "speed=3" yields "3". Any line with that prefix matches,
	/// so an earlier "speedMax=9" would be returned instead. A missing key or an unreadable file
	/// returns null, and val only selects this overload.
	/// </summary>
	public static string LoadValue(string fName, string val, string field)
	{
		try
		{
			using (StreamReader sr = new StreamReader(fName))
			{
				String line;
				// Read lines from the file until the end of  the file is reached.
				while ((line = sr.ReadLine()) != null)
				{
					// Read the items in the line, and perfrom operation on it.   
					if (line.StartsWith(field))
					{
						sr.Close();
						// A line equal to field with nothing after it throws here, and the catch
						// turns that into null.
						return line.Substring(field.Length + 1);
					}
					
				}
			}     
		}
		catch (Exception e)
		{
			Debug.Log("The file   " + fName + "   could not be read:  " +  e.Message);
		}
		return null;
	}
	
	/// <summary>
	/// Same lookup as the string version, parsed with the invariant culture so "2.5" reads the same
	/// on every locale; a missing key, an unreadable file or a bad number all give 0, and val is
	/// only written to the log.
	/// </summary>
	public static float LoadValue(string fName, float val, string field)
	{
		try
		{
			using (StreamReader sr = new StreamReader(fName))
			{
				String line;             
				while ((line = sr.ReadLine()) != null)
				{            
					if (line.StartsWith(field))
					{
						sr.Close();
						return float.Parse(line.Substring(field.Length + 1), CultureInfo.InvariantCulture);
					}
					
				}
			}     
		}
		catch (Exception e)
		{
			Debug.Log("The file  " + fName + " could not be read: " +  e.Message +"value  " + val);
			return 0;
		}				
		return 0;
	}

	/// <summary>
	/// Missing keys and parse failures both return 0, so a stored 0 cannot be told apart from an
	/// absent key.
	/// </summary>
	public static int LoadValue(string fName, int val, string field)
	{
		try
		{
			using (StreamReader sr = new StreamReader(fName))
			{
				String line;             
				while ((line = sr.ReadLine()) != null)
				{            
					if (line.StartsWith(field))
					{
						sr.Close();
						return  int.Parse(line.Substring(field.Length + 1));
					}					
				}
			}     
		}
		catch (Exception e)
		{
			Debug.Log("The file  " + fName +  "   could not be read:" +  e.Message);
		}				
		return 0;
	}
	
	/// <summary>
	/// Unlike the other overloads, this one has no default: a missing key or a failed read or parse
	/// ends in the exception below. bool.Parse accepts "true" or "false" in any letter case.
	/// </summary>
	public static bool LoadValue(string fName, bool val, string field)
	{
		try
		{
			using (StreamReader sr = new StreamReader(fName))
			{
				String line;
				while ((line = sr.ReadLine()) != null  )
				{            
					if (line.StartsWith(field))
					{
						sr.Close();
						return  bool.Parse(line.Substring(field.Length + 1));
					}					
				}
			}     
		}
		catch (Exception e)
		{
			Debug.Log("The file  " + fName +  "   could not be read:" +  e.Message);
		}
		
		throw new System.Exception(fName + "  Float value for  " + field + " didnt parse right ");		
	}
	
	/// <summary>
	/// Returns the modelN-th whitespace-separated token, counting from 1. For "a b c" and modelN 2,
	/// the first space sets index to 1 and clears result, "b" is gathered, and the second space
	/// makes index 2 and returns "b". For modelN 3 the loop ends with index 2 and result "c", which
	/// passes the index + 1 check. Each whitespace character counts, so two spaces in a row make an
	/// empty token. A modelN of 0, or one beyond the token count, logs an error and returns "none".
	/// </summary>
	public static string GetNString (string line, int modelN)
	{
		string result = string.Empty;
		int index = 0;
		char[] words = line.ToCharArray ();
		for (int i =0; i<words.Length; i ++) 
		{
			if (Char.IsWhiteSpace(words[i]))
			{
				index ++;
				if(index == modelN)
				{
					return result;
				}
				result = string.Empty; 
				continue;				
			}
			result += words[i];			
		}
		if(index + 1 == modelN)
			return result;
		Debug.LogError("error parsing" + line + "looked model name is" + result);
		return "none";
	}
	
	/// <summary>
	/// True when some line starts with field, whatever follows it; an unreadable file is logged and
	/// treated as false.
	/// </summary>
	public static bool TakeEffect(string fName, string field)
	{
		try
		{
			using (StreamReader sr = new StreamReader(fName))
			{
				String line;
				// Read lines from the file until the end of  the file is reached.
				while ((line = sr.ReadLine()) != null  )
				{
					// Read the items in the line, and perfrom operation on it.   
					if (line.StartsWith(field))
					{
						sr.Close();
						return true;
					}
					
				}
			}     
		}
		catch (Exception e)
		{
			Debug.Log("The file  " + fName +  "   could not be read:" +  e.Message);
			return false;
		}						
		return false;
	}
		
	/// <summary>
	/// Takes the text between "=" and ";" minus its last character, which drops a trailing f:
	/// "public float Hello = 2.5f;" gives " 2.5". A line missing any of the four markers gives an
	/// empty string.
	/// </summary>
	public static string ExtractFloatValueSubString(string input )//например public float Hello = 2.5f  
	{
		string result = string.Empty;
		if( input.Contains("public") && input.Contains("=") && input.Contains(";") && input.Contains("float"))
		{
			result = input.Substring((input.IndexOf("=") + 1), (input.IndexOf(";") - input.IndexOf("=")-2));		
			Debug.Log("returnded substring value FLOAT"  + result);
		}
		else 
			Debug.Log("string " + input + " doesnt have public float variables");
		
		return result;
	}
	
	/// <summary>
	/// Keeps all the text between "=" and ";", so "public int lives = 3;" gives " 3", and
	/// int.TryParse accepts the leading space.
	/// </summary>
	public static string ExtractIntegerValueSubString(string input )//например public float Hello = 2.5f  
	{
		string result = string.Empty;
		if( input.Contains("public") && input.Contains("=") && input.Contains(";") && input.Contains("int"))
		{
			result = input.Substring((input.IndexOf("=") + 1), (input.IndexOf(";") - input.IndexOf("=")-1));		
			Debug.Log("returnded substring value INTEGER"  + result);
		}
		else 
			Debug.Log("string " + input + " doesnt have public int variables");
		
		return result;
	}
	
	public static string ExtractCommentSubString(string input, int lineNumber)
	{
		string result = string.Empty;
		
		if( input.Contains("public") && input.Contains("=") && input.Contains(";"))
		{
			if(input.Contains("//"))
				result = input.Substring((input.IndexOf("/") + 1 ), ( input.Length - input.IndexOf("/") -1)).Replace("/", string.Empty);	
			else //no commetns
			    result  = "doesnt have comments";
		}
		else 
			Debug.Log("string " + input + " doesnt contains any left right side statement");

		Debug.Log("returnded substring COMMENTS"  + result);
		return "line_" + lineNumber.ToString() + ":" + result;
	}
	
	/// <summary>
	/// Searches only the top level of Application.dataPath for a file ending in scriptName + ".cs"
	/// and reads the first hit; when there is none, indexing files[0] throws inside the try and the
	/// method returns false.
	/// </summary>
	public static bool LoadPublicValuesFromScript(string scriptName, ref Dictionary<string, float> allFloat, ref Dictionary<string, int> allInt)
	{
		string[] files = Directory.GetFiles(Application.dataPath, "*" + scriptName + ".cs");
		
		try
		{
			using (StreamReader sr = new StreamReader(files[0]))
			{
				String line;
				int lineReadingLenght = 0;
				while ((line = sr.ReadLine()) != null)
				{	
					lineReadingLenght ++;			
					string originLine = line;					
					
					if(originLine.Contains("public") && originLine.Contains(";"))
					{					
						// float is tested before int, so a line that mentions both goes to the
						// float dictionary.
						if(originLine.Contains("float"))
						{
							float val = 0;
							 
							// A failed parse leaves val at 0, which is still stored.
							float.TryParse(ExtractFloatValueSubString(originLine), NumberStyles.Float, CultureInfo.InvariantCulture, out val);
							// Add throws on a key that is already present, for example when the
							// same dictionaries are filled twice; the catch then returns false and
							// keeps the entries added so far.
							allFloat.Add(ExtractCommentSubString(originLine, lineReadingLenght), val);
						}	
						else if(originLine.Contains("int"))
						{
							int val = 0;
							int.TryParse(ExtractIntegerValueSubString(originLine), out val);
							allInt.Add(ExtractCommentSubString(originLine, lineReadingLenght), val);
						}		
					}
				}
				
				sr.Close();
			}     
			return true;
		}
		catch (Exception e)
		{
			Debug.Log("The file  " + scriptName + "   could not be read:" +  e.Message);
		}	
		return false;
	}
	
	/// <summary>
	/// Reads the whole script into memory and writes it back only after the read has finished
	/// without error. Keys are rebuilt exactly as LoadPublicValuesFromScript builds them, so the
	/// file must not change between load and save for the keys to line up.
	/// </summary>
	public static bool SavePublicValuesToScript(string scriptName, ref Dictionary<string, float> allFloat, ref Dictionary<string, int> allInt)
	{		
		string[] files = Directory.GetFiles(Application.dataPath, "*" + scriptName + ".cs");		
		List<string> stringsToWrite = new List<string>(0); 
		
		try
		{			
			using (StreamReader sr = new StreamReader(files[0]))
			{
				String line;
				int lineReadingLenght = 0;
				while ((line = sr.ReadLine()) != null)
				{	
					string originLine = line;					
					
					string processLine = line;
					lineReadingLenght ++;
					
					if(processLine.Contains("public") && processLine.Contains(";")) //it`s public variable
					{
						if(processLine.Contains("float"))
						{
							float originVal, newVal;
							originVal = 0;
							newVal = 0;
							
							float.TryParse(ExtractFloatValueSubString(processLine), NumberStyles.Float, CultureInfo.InvariantCulture, out originVal);
							
							// A key absent from the dictionary leaves newVal at 0, and that 0 is
							// written into the line.
							allFloat.TryGetValue(ExtractCommentSubString(processLine, lineReadingLenght ), out newVal);
							int eq = processLine.IndexOf("="), end = processLine.IndexOf(";");
							// Only the span from "=" up to ";" is rewritten, replacing the old
							// value's invariant text with the new one: with originVal 2.5 and
							// newVal 4, "= 2.5f" becomes "= 4f", and the rest of the line,
							// including the comment, stays as it was.
							if(eq > -1)
								originLine = processLine.Substring(0, eq) + processLine.Substring(eq, end - eq).Replace(originVal.ToString(CultureInfo.InvariantCulture), newVal.ToString(CultureInfo.InvariantCulture)) + processLine.Substring(end);
							Debug.Log("line replaced from " + originVal + "   to  " + newVal);
						}		
						else if(originLine.Contains("int"))
						{
							int originVal, newVal;
							originVal = 0;
							newVal = 0;
							
							int.TryParse(ExtractIntegerValueSubString(originLine), out originVal);
							
							allInt.TryGetValue(ExtractCommentSubString(originLine, lineReadingLenght ), out newVal);
							int eq = processLine.IndexOf("="), end = processLine.IndexOf(";");
							// Same rewrite for ints: "public int lives = 3;" with newVal 5 becomes
							// "public int lives = 5;".
							if(eq > -1)
								originLine = processLine.Substring(0, eq) + processLine.Substring(eq, end - eq).Replace(originVal.ToString(), newVal.ToString()) + processLine.Substring(end);
							Debug.Log("line replaced from " + originVal + "   to  " + newVal);
						}		
					}
					// Every line, changed or not, is queued, so the rewritten file keeps all the
					// original lines in order.
					stringsToWrite.Add(originLine);
				}
				
				sr.Close();
			}     						
		}
		catch (Exception e)
		{
			Debug.Log("The file  " + scriptName + "   could not be read:" +  e.Message);
			return false;
		}	
		string[] WriteFileFilter = stringsToWrite.ToArray();
				
		try
		{			
			// StreamWriter overwrites the file; a write failure is logged and returns false.
			using (StreamWriter sr = new StreamWriter(files[0]))
			{										
				for(int i = 0; i < WriteFileFilter.Length; i++)
				{
					sr.WriteLine(WriteFileFilter[i]);
				}
				sr.Close();
			}     						
			return true;
		}
		catch (Exception e)
		{
			Debug.Log("The file  " + scriptName + "   could not be write:" +  e.Message);
		}			
		return false;
	}
}
