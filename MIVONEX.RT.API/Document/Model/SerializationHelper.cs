namespace MIVONEX.RT.API.Document.Model {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Xml.Serialization;
	using System.Xml;
	using System.Collections;
	using MIVONEX.Common.Interfaces.Document.Modification;

	static class SerializationHelper {
		#region Stream Conversion Helpers
		/// <summary>
		/// Get the xml writer to be used when writing Model Objects
		/// </summary>
		/// <param name="outputStream">Output stream to write to</param>
		/// <returns>Created Writer</returns>
		public static XmlWriter CreateWriterForStream(Stream outputStream) {
			XmlWriterSettings xws = new XmlWriterSettings();
			xws.CloseOutput = !(outputStream is MemoryStream);
			xws.Encoding = System.Text.Encoding.UTF8;
			xws.Indent = true;

			return XmlWriter.Create(outputStream, xws);
		}

		/// <summary>
		/// Gets a reader to read model objects
		/// </summary>
		/// <param name="inputStream"></param>
		/// <returns></returns>
		public static XmlReader CreateReaderForStream(Stream inputStream) {
			XmlReaderSettings xrs = new XmlReaderSettings() {
				CloseInput = !(inputStream is MemoryStream),
				CheckCharacters = false
			};
			return XmlReader.Create(inputStream, xrs);
		}

		#endregion

		#region Object Serialization

		#region Writing

		/// <summary>
		/// Writes an object to the XmlWriter
		/// </summary>
		/// <param name="writer">Writer ready to write an object</param>
		/// <param name="nodeName">Name to assign to root node</param>
		/// <param name="obj">Object we are writing</param>
		/// <param name="objType">Type of object writing, this is not always obj.GetType()</param>
		/// <param name="usesReflection">True, to serialize using reflection, false to use XmlWriter stuff</param>
		public static string WriteObject(XmlWriter writer,
										 string nodeName,
										 object obj,
										 ModelObject parent,
										 Type objType,
										 bool usesReflection,
										 IModelObjectSerializer serializer,
										 IStorageValueConverter converter) {
			string usedPath = null;
			var modelObject = obj as ModelObject;
			if (modelObject != null && converter == null) {
				WriteModelObject(writer, modelObject, nodeName, objType, usesReflection, serializer);
			} else if (converter == null && ShouldBeTreatedAsAList(obj)) {
				WriteListXml(writer, obj as IEnumerable, nodeName, null, usesReflection, serializer, converter);
			} else {
				usedPath = WriteSimpleObject(writer, obj, nodeName, objType, usesReflection, converter, serializer, parent);
			}
			return usedPath;
		}

        /// <summary>
        /// Serializes an enumeration (list) into XML format
        /// </summary>
        /// <param name="writer">Xml reader to write to</param>
        /// <param name="list">List to write</param>
        /// <param name="rootNodeName">Name of the root node for the interator list</param>
        /// <param name="objType">Type of object serializing, will be interpretted as the objects in the list</param>
        /// <param name="usesReflection">False to use XmlWriter serialization stuff, true to use reflection</param>
        public static void WriteListXml(XmlWriter writer,
										IEnumerable list,
										string rootNodeName,
										Type objType,
										bool usesReflection,
										IModelObjectSerializer serializer,
										IStorageValueConverter converter) {

			//A little tweak, if the list is empty, don't save the xml, 
			//it biases the readback to be non-null collection which then
			//diverges from the actual class logic (may or may not be null initially)
			if (IsEmptyList(list)) return;

			writer.WriteStartElement(rootNodeName);

			writer.WriteAttributeString("type", TypesRegistry.TypeToShortType((list.GetType().FullName)));
			if (usesReflection) writer.WriteAttributeString("reflection", "true");

			foreach (object item in list) {
				Type listObjType = objType;
				if (listObjType == null) { //This is invoked when someone passes the enumeration for an object
					listObjType = typeof(object);
					if (list.GetType().IsArray) {
						listObjType = list.GetType().GetElementType();
					} else if (list.GetType().GetGenericArguments().Length == 1) {
						listObjType = list.GetType().GetGenericArguments()[0];
					} else {
						listObjType = item.GetType();
					}
				}

				if (item != null && converter == null && ShouldBeTreatedAsAList(item)) {
					WriteListXml(writer, item as IEnumerable, "item", listObjType, usesReflection, serializer, converter);
				} else if ((item as ModelObject) != null && converter == null) {
					//Considering objType is set to what it is if not specified, it alone can't be trusted
					//so we'll use the actual object type as the key for serializing
					WriteModelObject(writer, (ModelObject)item, "item", listObjType, usesReflection, serializer);
				} else {
					WriteSimpleObject(writer, item, "item", listObjType, usesReflection, converter, serializer, null);
				}
			}

			writer.WriteEndElement();
		}

		static bool IsEmptyList(IEnumerable list) {
			return list.GetEnumerator().MoveNext() == false;
		}

		/// <summary>
		/// Will evaluate an object (or a Type) to see if it should be treated as an enumeration when serializing
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public static bool ShouldBeTreatedAsAList(object e) {
			Type et = e as Type;
			if (et != null && !et.IsValueType && et != typeof(string)) {
				return et.GetInterfaces().Any(i => i.Name == "IEnumerable");
			} else {
				return (e is IEnumerable && !e.GetType().IsValueType && e.GetType() != typeof(string));
			}
		}

		/// <summary>
		/// Writes out a model object
		/// </summary>
		/// <param name="writer">Xml writer ready to write</param>
		/// <param name="modelObject">Model object we are writing</param>
		/// <param name="rootNodeName">Root node name to assign for xml</param>
		/// <param name="objType">Object type we are serializing (except not necessarily .GetType() for whatever's passed to method)</param>
		/// <param name="usesReflection">True to use reflection, false to use other methods</param>
		public static void WriteModelObject(XmlWriter writer,
			ModelObject modelObject,
			string rootNodeName,
			Type objType,
			bool usesReflection,
			IModelObjectSerializer serializer) {
			writer.WriteStartElement(rootNodeName);
			if (modelObject.IsExternal) {
				if (serializer == null) {
					throw new ArgumentNullException("serializer", "Serializer cannot be null for a model object which IsExternal.");
				}

				if (modelObject.IsLoaded) {
					var tempPath = modelObject.GetStorageTag();
					var outputStream = serializer.StreamProvider.GetWriteStream(modelObject);

					if (outputStream == null || string.IsNullOrEmpty(tempPath))
						throw new InvalidOperationException("Getting external writer failed!");

					writer.WriteAttributeString("external", tempPath);
					if (modelObject.DelayLoad) writer.WriteAttributeString("delay", TypesRegistry.TypeToShortType((modelObject.GetType().FullName)));

					using (var xw = SerializationHelper.CreateWriterForStream(outputStream)) {
						xw.WriteStartElement(rootNodeName);
						xw.WriteAttributeString("type", TypesRegistry.TypeToShortType((objType.FullName)));
						if (modelObject.DelayLoad) xw.WriteAttributeString("delay", modelObject.DelayLoad.ToString());
						if (usesReflection) xw.WriteAttributeString("reflection", "true");
						modelObject.Serializer = serializer;
						((IXmlSerializable)modelObject).WriteXml(xw);
						xw.WriteEndElement();
					}
				} else {
					//Write out the path that might be there
					writer.WriteAttributeString("external", modelObject.ExternalLoadPath);
					if (modelObject.DelayLoad) writer.WriteAttributeString("delay", modelObject.GetType().FullName);
				}
				writer.WriteEndElement();
			} else {
				writer.WriteAttributeString("type", TypesRegistry.TypeToShortType((objType.FullName)));
				if (modelObject.DelayLoad) writer.WriteAttributeString("delay", modelObject.DelayLoad.ToString());
				if (usesReflection) writer.WriteAttributeString("reflection", "true");
				modelObject.Serializer = serializer;
				((IXmlSerializable)modelObject).WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a non-ModelObject simple object to the XmlReader
		/// </summary>
		/// <param name="writer">Xml writer ready to write a node</param>
		/// <param name="simpleObject">Simple object we are writing</param>
		/// <param name="rootNodeName">Name of the root node being written to</param> 
		/// <param name="objType">Type of the object being written, this is not always obj.GetType()</param>
		/// <param name="usesReflection">True to use reflection to write the simpleObject</param>
		/// <param name="converter">IStorageValueConverter for conversion on a property if serializing a property and it has a converter</param>
		/// <param name="serializer">Model Object serialization context</param>
		public static string WriteSimpleObject(XmlWriter writer /*with elements or attributes pre-setup*/,
                                               Object simpleObject,
												string rootNodeName,
                                               Type objType /* null not allowed */,
                                               bool usesReflection,
                                               IStorageValueConverter converter,
												IModelObjectSerializer serializer,
												ModelObject owner) {
			string retStr = null;
			//If we have zero length enumeration to write out, do nothing
			if (converter != null && simpleObject != null && converter.SkipEmptyList) {
				IEnumerable castedEnum = simpleObject as IEnumerable;
				if (castedEnum != null && IsEmptyList(castedEnum)) {
					return retStr;
				}
			}

			writer.WriteStartElement(rootNodeName);
			writer.WriteAttributeString("type", TypesRegistry.TypeToShortType((objType.FullName)));

			if (usesReflection) writer.WriteAttributeString("reflection", "true");

			if (simpleObject != null || converter != null) {
				if (converter != null) {
					converter.Serializer = serializer;
					
					if (!converter.IsExternal) {
						writer.WriteAttributeString("converter", "true");
						converter.SaveToXmlWriter(simpleObject, writer);
					} else {
						bool hasTag = false;
						if (owner != null && owner.Properties[rootNodeName].Tag != null) {
							hasTag = true;
						}

						string path = null;
						if (hasTag && owner.Serializer.IsUpdating && owner.Properties[rootNodeName].IsDelayed && !owner.Properties[rootNodeName].DelayLoadPerformed) {
							path = owner.Properties[rootNodeName].Tag;
						} else if (!hasTag) {
							path = converter.SaveToStorage(simpleObject, ((IStoreable)owner).GetStorageTag(), serializer.StreamProvider, false);
						} else {
							path = converter.SaveToStorage(simpleObject, owner.Properties[rootNodeName].Tag, serializer.StreamProvider, true);
						}

						if (converter.IsBinary) writer.WriteAttributeString("binary", path);
						else if (converter.IsExternal) writer.WriteAttributeString("XML", path);
						else if (!converter.IsExternal)
							writer.WriteAttributeString("converter", "true");

						retStr = path;
						if (converter.IsDelayed) writer.WriteAttributeString("delay", "true");
					}
				} else if (simpleObject == null) {
					writer.WriteAttributeString("is-null", "true");
				} else {
					writer.WriteValue(GetConvertedXmlString(simpleObject));
				}
			} else {
				writer.WriteAttributeString("is-null", "true");
			}
			writer.WriteEndElement();
			return retStr;
		}

		private static string GetConvertedXmlString(Object simpleObject) {
			if (!(simpleObject is IConvertible)) {
				throw new ArgumentException("Objects that are to be serialized must implement IConvertible or preferably use a IStorageConverter by having the StorageConverterAttribute declared above the property");
			}

			string retVal = "";
			if (simpleObject is DateTime) {
				retVal = XmlConvert.ToString((DateTime)simpleObject, XmlDateTimeSerializationMode.Utc);
			} else {
				retVal = (string)Convert.ChangeType(simpleObject, typeof(string), CultureInfo.InvariantCulture);
			}

			retVal = new string(retVal.Where(c => XmlConvert.IsXmlChar(c)).ToArray());
			return retVal;
		}

		#endregion

		#region Reading

		#region ITEMS Lists reader
		/// <summary>
		/// Creates a list of objects based on an Xml stream from an Xml Writer/Reader List Writer/Reader
		/// </summary>
		/// <param name="t">Controls what kind of list to generate (eg. List&lt;T&gt; vs HashSet&lt;T&gt;) based on concrete type</param>
		/// <param name="reader">Current xml reader, should have placed at the node for the root of the list items</param>
		/// <returns>Returns a container of the read XML objects</returns>
		public static object CreateListFromXML(Type t,XmlReader reader, IModelObjectSerializer serializer) {
			//First see if it's an array, if it is, to unify it with generics, we're gonna read it into a list then run
			//ToArray so we'll obey the IEnumerable<T> interface logic.
			if (t.IsArray) {
				List<object> itemList = new List<object>();
				AddItemsToList(itemList, reader, serializer);
				Array retArr = (Array)Activator.CreateInstance(t, itemList.Count);
				for (int i = 0; i < itemList.Count; i++) {
					retArr.SetValue(itemList[i], i);
				}
				return retArr;
			} else {
				var instance = Activator.CreateInstance(t);
				var instanceList = instance as IList;
				if (instanceList != null) {
					AddItemsToList(instanceList, reader, serializer);
					return instance;
				}
				List<object> readItems = new List<object>();
				AddItemsToList(readItems, reader, serializer);
				var addMethod = t.GetMethod("Add");
				foreach (var readItem in readItems) {
					addMethod.Invoke(instance, new object[] { readItem });
				}
				return instance;
			}
		}

		static void AddItemsToList(IList list, XmlReader reader, IModelObjectSerializer serializer) {

			if (reader.IsEmptyElement)
				return; //it was written out that way

			reader.ReadStartElement();
			if (reader.IsStartElement()) { //there were items inside the list
				do {
					if (reader.MoveToAttribute("delay") && reader.GetAttribute("external") != null) {
						var child = Activator.CreateInstance(TypesRegistry.TypeFromCache(reader.Value)) as ModelObject;
						//Check delay result from external to see if the value is true and the loaded is still false (initial state)
						child.DelayLoad = true;
						child.IsLoaded = false;
						child.IsExternal = true;
						child.HasModifications = false;
						child.Serializer = serializer;

						reader.MoveToAttribute("external");
						child.ExternalLoadPath = reader.Value;
						list.Add(child);
						reader.Skip();
					} else {
						//Capture this node external path
						string nodeExPath = null;
						bool loadExternal = false;
						XmlReader extReader = null;
						if (reader.MoveToAttribute("external")) {
							nodeExPath = reader.Value;
							extReader = GetExternalReader(serializer, nodeExPath);
							extReader.Read();
							loadExternal = true;
						}

						XmlReader currReader = extReader ?? reader;
						if (currReader.NodeType == XmlNodeType.XmlDeclaration) {
							currReader.Skip();
							currReader.IsStartElement();
						}

						if (currReader.MoveToAttribute("type")) {
							bool nodeIsNull = false;
							bool nodeReflection = false;
							bool isBinary = false;
							bool isExternal = false;
							bool usesConverter = false;
							var t = GetNodeTypeAndParams(currReader, ref nodeIsNull, ref nodeReflection, ref isBinary, ref isExternal, ref usesConverter);
							var item = FetchValue(t, nodeIsNull, currReader, currReader != reader, serializer, ref nodeExPath, null);
							list.Add(item);
						} else {
							throw new InvalidOperationException("Invalid model object XML! Must have a type attribute on node.");
						}

						//Done with this node.
						if (loadExternal) {
							reader.Skip();
							extReader.Dispose();
							serializer.StreamProvider.Close();
						}
					}
				} while (reader.IsStartElement());
			}
		}
		#endregion

		#region MODEL OBJECT reader
		static XmlReader GetExternalReader(IModelObjectSerializer serializer, string tag) {
			return CreateReaderForStream(serializer.StreamProvider.GetReadStream(tag, null, null));
		}

		/// <summary>
		/// Takes an XmlReader and attempts to get the node type and setting (isNull and usesReflection) etc.
		/// </summary>
		/// <param name="reader">The XmlReader we are reading from</param>
		/// <param name="isNull">True if the value in the reader is meant to be null</param>
		/// <param name="usesReflection">True if the node data was serialized using reflection</param>
		/// <returns>Returns the Type for the node at the reader</returns>
		public static Type GetNodeTypeAndParams(XmlReader reader, ref bool isNull, ref bool usesReflection, 
			ref bool isBinary, ref bool isExternal, ref bool usesConverter) {
			Type t = TypesRegistry.TypeFromCache(reader.Value);

			if (reader.MoveToAttribute("is-null")) {
				isNull = (reader.Value == "true") ? true : false;
			} else if (reader.MoveToAttribute("binary")) {
				isBinary = (reader.Value.Length > 0);
			} else if (reader.MoveToAttribute("XML")) {
				isExternal = (reader.Value.Length > 0);
			}
			else if (reader.MoveToAttribute("converter")) {
				usesConverter = reader.Value.ToLowerInvariant() == "true";
			}
			
			if (reader.MoveToAttribute("reflection")) {
				usesReflection = (reader.Value == "true") ? true : false;
			}

			return t;
		}

		public static void DeserializeModelObject(XmlReader reader, ModelObject obj, Dictionary<string, PropertyBucket.PropertyItem> properties, IModelObjectSerializer serializer) {
			Dictionary<string, object> dummy;
			FillPropertiesFromReader(reader, properties, out dummy, obj, serializer);
		}

		static void PreparePropertyForDelayedLoad(XmlReader reader, PropertyBucket.PropertyItem propertyItem, IStorageValueConverter cnv, IModelObjectSerializer serializer) {
			reader.MoveToAttribute("binary");
			string path = reader.Value;

			bool delay = reader.MoveToAttribute("delay") && reader.Value == "true";

			reader.MoveToContent(); //move to a content node
			reader.ReadElementContentAsString();

			if (delay) {
				propertyItem.IsDelayed = true;
				propertyItem.LoadAction = delegate {
					propertyItem.Value = cnv.ReadFromStorage(path, serializer.StreamProvider);
					serializer.StreamProvider.Close();
				};
				propertyItem.Tag = path;
			}
		}

		public static object FetchValue(Type t, bool isNull, XmlReader reader, bool wasExternal, IModelObjectSerializer serializer, ref string externalPath, IStorageValueConverter converter) {
			object item = null;

			reader.MoveToContent();
			if (isNull) {
				//It's already at the correct node, just instantiate it
				//Note the type's flags on Internal and dataIsNull, both are true, it still uses the type to create a list instance.
				reader.Skip();

				item = null; //No constructor is called. Not even the default constructor!
			} else if (converter == null && typeof(ModelObject).IsAssignableFrom(t)) {
				var instance = Activator.CreateInstance(t, true) as ModelObject;  //creates the instance, intenal and other constructors should be called
				instance.Serializer = serializer;
				instance.IsExternal = wasExternal;
				if (wasExternal)
					instance.ExternalLoadPath = externalPath; //setting this so it could be populated

				((IXmlSerializable)instance).ReadXml(reader); //does not call the constructor, instead populates the object
				if (wasExternal && instance.DelayLoadXml == null)
					instance.IsLoaded = false;
				item = instance;
				if (!wasExternal)
					reader.Skip();

			} else if (converter == null && ShouldBeTreatedAsAList(t)) {
				item = CreateListFromXML(t, reader, serializer);
				reader.Skip(); //Usually only exists inheriting containers (but some tests use top-level constructs(arrays and lists).
			} else if (converter != null) {
				///Loading a property that has a converter (ie. StorageConverterAttribute)

				if (reader.MoveToAttribute("converter")) {
					item = converter.ReadFromXmlReader(reader);
					//skipped as GetFromStorage does the read
				} else {
					//Get the file name
					string tag = null;
					if (reader.MoveToAttribute("binary")) {
						tag = reader.Value;
					} else if (reader.MoveToAttribute("XML")) {
						tag = reader.Value;
						externalPath = tag;
					}

					bool delay = reader.MoveToAttribute("delay") && reader.Value == "true";

					reader.MoveToContent(); //move to a content node
					reader.ReadElementContentAsString();

					if (!delay)
						item = converter.ReadFromStorage(tag, serializer.StreamProvider);
				}
			} else if (t.IsEnum) {
				var enumNodeValue = reader.ReadElementContentAsString();
				item = Enum.Parse(t, enumNodeValue);
			} else {
				//.Net
				item = Convert.ChangeType(reader.ReadElementContentAsString(), t, CultureInfo.InvariantCulture);
			}

			if (t == typeof(DateTime)) item = ((DateTime)item).ToUniversalTime();

			return item;
		}

        public static IStorageValueConverter GetConverterForProperty(ModelObject obj, string propName) {
			var storageConvAttr = PropertyBucket.TryFindConverterAttribute(obj, propName);

			if (storageConvAttr != null) {
				return storageConvAttr.Converter;
			}
			return null;
		}

		//some models (SubmittedData) will recover some properties using reflection whereas the remainder
		//use the contract. So even if the container type doesn't use reflection (ie. properties is not null), it
		//could still have reflection properties that need to be fetched using reflection
		internal static string[] FillPropertiesFromReader(XmlReader reader, Dictionary<string, PropertyBucket.PropertyItem> _properties, out Dictionary<string, object> refPropValues, ModelObject model, IModelObjectSerializer serializer) {
			refPropValues = null;
			var tProps = new Dictionary<string, object>(); //Store them and return them

			//If a reader is freshly starting, it might not be at Document element, so skip it
			while (reader.NodeType == XmlNodeType.None || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.XmlDeclaration) {
				reader.Read();
			}

			var xmlVersion = reader.GetAttribute("version");
			if (xmlVersion != null) {
				var convVersion = Convert.ToInt32(xmlVersion, CultureInfo.InvariantCulture);
				model.Version = convVersion;
			}
			//22707: Min effort RT 26.9 Moving versioning to Master
			else if (model._version.HasValue == true) {
				model.Version = null;	
			}

			if (reader.IsEmptyElement) return null;

			if (!model.LoadingExternal && reader.MoveToAttribute("delay")) {
				if (model.IsExternal && model.ExternalLoadPath != null) {
					model.Serializer = serializer;
					model.IsLoaded = false;
					model.DelayLoad = true;
					return null;
				} else if (reader.Value == true.ToString() && model.DelayLoadXml == null) {
					reader.MoveToContent();
					model.DelayLoadXml = reader.ReadOuterXml();
					model.Serializer = serializer;
					model.IsLoaded = false;
					model.DelayLoad = true;
					return null;
				}
			}

			reader.ReadStartElement();

			HandleStartElement(reader, _properties, model, serializer, tProps);
			refPropValues = tProps;

			if (model.Version != serializer.XmlVersion) {
				serializer.XmlVersion = model.Version;
			}

			return null;
		}

		static void HandleStartElement(XmlReader reader, Dictionary<string, PropertyBucket.PropertyItem> _properties,
									   ModelObject model, IModelObjectSerializer serializer, Dictionary<string, object> refProps) {
			//Keep reading while the nodes keep going : "Properties"
			if (reader.IsStartElement()) {
				string lastProp = string.Empty;
				do {
					bool loadExternal = false;
					string nodeExPath = null;
					XmlReader extReader = null;
					if (reader.MoveToAttribute("external")) {
						nodeExPath = reader.Value;
						model.ExternalLoadPath = nodeExPath;
						extReader = GetExternalReader(serializer, nodeExPath);
						loadExternal = true;
					}

					XmlReader currReader = extReader ?? reader;
					lastProp = reader.Name;

					if (!loadExternal) {
						if (currReader.MoveToAttribute("type")) {
							bool nodeIsNull = false;
							bool nodeReflection = false;
							bool isBinary = false;
							bool isExternal = false;
							bool usesConverter = false;
							var t = GetNodeTypeAndParams(currReader, ref nodeIsNull, ref nodeReflection, ref isBinary, ref isExternal, ref usesConverter);
							IStorageValueConverter converter = null;
							if (isBinary || isExternal || usesConverter) {
								converter = GetConverterForProperty(model, lastProp);
								converter.Serializer = serializer;
							}

							object item = null;
							if (converter == null || !converter.IsDelayed) {
								item = FetchValue(t, nodeIsNull, currReader, currReader != reader, serializer, ref nodeExPath, converter);
								while (reader.NodeType == XmlNodeType.Whitespace) {
									reader.Read();
									if (reader.NodeType == XmlNodeType.EndElement && reader.Name == lastProp)
										reader.Read();
								}
							}

							if (!nodeReflection) { //These are the manual serialization (note props will be populated)
								_properties[lastProp] = new PropertyBucket.PropertyItem() {
									Name = lastProp,
									Value = item,
									Type = t,
									Converter = converter,
									Tag = nodeExPath
								};
							} else { //These are the reflection serialization (won't be populated)
								refProps[lastProp] = item;
							}

							if (converter != null && converter.IsDelayed) {
								PreparePropertyForDelayedLoad(currReader, _properties[lastProp], converter, serializer);
							}
						} else {
							throw new InvalidOperationException("Invalid model object XML! Must have a type attribute on node.");
						}
					}

					//Done with this node
					if (loadExternal) {
						model.IsExternal = true;
						model.Serializer = serializer; //For external writing and usage (if .Value is used)
						reader.Skip();
						extReader.Dispose();
						serializer.StreamProvider.Close();
					}
				} while (reader.IsStartElement());


				//So long as it isn't a value, no need to skip... if it's a value, 
				//FetchValue will skip it based on whether the valueData node is null or not (or internal)
			}
			//When it gets here, the reader is back at </Value> which should be the end of </Properties>
		}
		#endregion
		#endregion

		#endregion
    }
}
