/*
 * Keeps one XmlSerializer per type name in a static Hashtable, building it on the first request
 * and returning the stored instance afterwards.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

namespace XmlUtil
{
	/// <summary>
	/// <b>Description : </b> Serializer cache.
	/// Create and store all serializer objects in a static dictionary.  It is safe
	/// not to store any reference to the returned serializer as there is always
	/// another reference kept in the dictionary.
	/// 
	/// This class is thread safe.
	/// </summary>
	internal class SerializerCache
	{
		static Hashtable hash = new Hashtable();

		/// <summary>
        /// <b>Description : </b> Returns a serializer for the specified type.
        /// This function is thread safe.
		/// 
		/// It is not necessary to keep a reference to the returned object
		/// as the serializer is always stored in the hashtable.
		/// </summary>
		public static XmlSerializer GetSerializer(Type type)
		{
			XmlSerializer serializer = null;

			lock (hash)
			{
				// Lookup and insert share one lock, so concurrent first calls for a type build
				// only one serializer; entries are keyed by full type name and never removed.
				serializer = hash[type.FullName] as XmlSerializer;
				if (serializer == null)
				{
					serializer = new XmlSerializer(type);
					hash[type.FullName] = serializer;
				}
			}
			return serializer;
		}
	}
}
