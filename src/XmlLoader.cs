/*
 * Reads a skill's numeric value from the bundled XML/lab_skills text asset, streaming elements and
 * copying id and skill_value from the matching item.
 */
using UnityEngine; 
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.IO; 

public class XmlLoader {

	private static string skillXmlPath = "XML/lab_skills";

	public XmlLoader() {
	}
	
	public static Skill getSkillObject(string skill_id) 
	{
		Skill skill = new Skill();
		
		XmlTextReader xmlReader = null;

		TextAsset ta = (TextAsset) Resources.Load(skillXmlPath); 
		var stream = new StringReader(ta.text);	

		xmlReader = new XmlTextReader(stream);
		xmlReader.WhitespaceHandling = WhitespaceHandling.None;
			
		// Reading continues past a match, so the last matching item wins; an unknown id returns a
		// Skill with default fields.
		while (xmlReader.Read()) {

			if (xmlReader.NodeType == XmlNodeType.Element) {
				if (xmlReader.Name == "item") {			
					if (Convert.ToString(xmlReader.GetAttribute("id")) == skill_id) {
						skill.id = skill_id;
						skill.skill_value = (float) Convert.ToDouble(xmlReader.GetAttribute("skill_value"), CultureInfo.InvariantCulture);
					}					
				}	
			}
			
		}
		
		return skill;
	}
		
}
