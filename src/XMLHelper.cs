/*
 * Loads an XML text asset from Resources and turns each node's attributes into a singly linked
 * chain of Node objects, one per attribute plus an empty tail, with every link pointing back to
 * its head. Attributeless nodes are dropped, and the search methods walk the chains to return
 * heads. Repeated reads append to the same list.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

//на основе этого класса можно создавать свои правила
public class XMLHelper {
	private ArrayList nodes = new ArrayList();
	public int nodesCount = 0;
	
	public XMLHelper(){
	}
	
	public XMLHelper(string path){
		ReadXML(path);
	}
	
	public void ReadXML(string path, bool b=false){
	// Resources.Load returns null for a missing asset, so txt.text then throws a
	// NullReferenceException.
	TextAsset txt = (TextAsset)Resources.Load(path);
	StringReader text_reader = new StringReader(txt.text);
	XmlTextReader reader = new XmlTextReader(text_reader);
	// With no resolver, external DTDs and entities referenced by the document are not fetched.
	reader.XmlResolver = null;
	while (reader.Read())
	{
		Node node = new Node();
		Node root = node;
		node.root = node;
		nodes.Add(node);
		
	  	// For <u id="a" hp="3"/> this builds id=a, then hp=3, then a blank tail whose next is
	  	// null.
	  	while (reader.MoveToNextAttribute()){
			node.name = reader.Name;
			node.val = reader.Value;
	  		Node node_next = new Node();
	  		node.next = node_next;
	  		node = node_next;
	  		node.root = root;
		}
		node = null;
    }
	RewriteInfo();
	}
	
	void RewriteInfo(){
		//удаляем "хвосты"
		ArrayList tmp = new ArrayList();
		// Only chains with at least one attribute have a non-null next, so end tags and whitespace
		// nodes are dropped here.
		for(int i = 0; i < nodes.Count; i++) {
			Node node = GetNode(i);
			if(node.next != null)
				tmp.Add(node);
		}
		nodes = tmp;
		nodesCount = nodes.Count;
	}
	
	void ShowInfo(){
		for(int j = 0; j < nodesCount; j++) {
			Node node = GetNode(j);
			while(node.next != null) {
				Debug.Log("Node " + node.name + " " + node.val);
				node = node.next;
			}
		}
	}
	
	public Node FindItemWithValues(string name, string val){
		for(int i=0; i < nodes.Count; i++) {
			Node node = nodes[i] as Node;
			while(node.next != null) {
				if(node.name == name && node.val == val) {
					return node.root;
				}
				node = node.next;
			}
		}
		return null;
	}
	
	public Node GetNode(int i){
		return ((Node)nodes[i]).root;
	}
	
	public Node[] GetNodesWithParam(string name, string val){
		ArrayList answer = new ArrayList();
		for(int i = 0; i < nodes.Count; i++) {
			Node node = nodes[i] as Node;
			while(node.next != null) {
				if(node.name == name && node.val == val) {
					answer.Add(node.root);
				}
				node = node.next;
			}
		}
		Node[] found = new Node[answer.Count];
		for(int i =0; i < answer.Count; i++)
			found[i] = (Node)answer[i];
		return found;
	}
	
	public void ReadXMLByHand(string path, bool b=false){
	TextAsset txt = (TextAsset)Resources.Load(path);
	UXMLReader reader = new UXMLReader(txt.text);
		
	while (reader.Read())
	{
		Node node = new Node();
		Node root = node;
		node.root = node;
		nodes.Add(node);
		
	  	while (reader.MoveToNextAttribute()){
			node.name = reader.Name;
			node.val = reader.Value;
	  		Node node_next = new Node();
	  		node.next = node_next;
	  		node = node_next;
	  		node.root = root;
		}
		node = null;
    }
	RewriteInfo();
	}
}
