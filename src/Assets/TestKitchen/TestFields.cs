/*
 * Generates C# and SQL snippets from a type's public fields by reflection and writes each snippet
 * to a text file named after the type, under the persistent data path. Start runs only the
 * WHERE-clause generator, for DeviceInfo. Each generator walks the fields in the order GetFields
 * returns them. Each maps string, int, bool and float to a fixed snippet and leaves the snippet
 * empty for any other type. The SQL generators share ToSQLColumn, which turns camelCase names into
 * snake_case column names.
 */
using UnityEngine;
using System.IO;
using SimpleJSON;
using System;
using System.Reflection;
using System.Collections.Generic;

public class TestFields : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ForSQLWhereClause(typeof(DeviceInfo));
	}
	
	// Update is called once per frame
	void Update () {}

	private void ForJSONNode(Type mytype){
		FieldInfo[] fields = mytype.GetFields();
		string fieldsString = string.Empty;
		for(int i = 0, j = fields.Length; i < j; i++){
			Type fieldType = fields[i].FieldType;
			string convertType = string.Empty;
			if(fieldType == typeof(string)){
				convertType = string.Empty;
			}else if(fieldType == typeof(int)){
				convertType = ".AsInt";
			}else if(fieldType == typeof(bool)){
				convertType = ".AsBool";
			}else if(fieldType == typeof(float)){
				convertType = ".AsFloat";
			}
			// For an int field "age" this emits `jsonNode["age"].AsInt = age;`, and a string field
			// gets no suffix.
			fieldsString = fieldsString + "jsonNode[\"" + fields[i].Name + "\"]" + convertType + " = " + fields[i].Name + ";\n";
		}
		File.WriteAllText(Application.persistentDataPath + "/" + mytype.Name + "FieldsForJSONNode.txt", fieldsString);
	}

	private void ForSQLStatement(Type mytype){
		FieldInfo[] fields = mytype.GetFields();
		string fieldsString = string.Empty;
		for(int i = 0, j = fields.Length; i < j; i++){
			Type fieldType = fields[i].FieldType;
			string setType = string.Empty;
			if(fieldType == typeof(string)){
				setType = ".setString";
			}else if(fieldType == typeof(int)){
				setType = ".setInt";
			}else if(fieldType == typeof(bool)){
				setType = ".setBoolean";
			}else if(fieldType == typeof(float)){
				setType = ".setFloat";
			}
			// Parameter indexes are 1-based, so the first field gets 1, as in `statement.setInt(1,
			// data.getage());`. The getter name keeps the field name's case as it is.
			fieldsString = fieldsString + "statement" + setType + "(" + (i + 1) + ", data.get" + fields[i].Name + "());\n";
		}
		File.WriteAllText(Application.persistentDataPath + "/" + mytype.Name + "FieldsForSQLStatement.txt", fieldsString);
	}

	private void ForSQLFields(Type mytype){
		FieldInfo[] fields = mytype.GetFields();
		string fieldsString = string.Empty;
		string placeholders = string.Empty;
		for(int i = 0, j = fields.Length; i < j; i++){
			string fieldName = fields[i].Name;
			fieldName = ToSQLColumn(fieldName);
			fieldsString = fieldsString + fieldName + ", ";
			placeholders = placeholders + "?, ";
		}
		// Both lists keep a trailing ", " after their last entry. Column names go on the first
		// line and one "?" per field on the second.
		File.WriteAllText(Application.persistentDataPath + "/" + mytype.Name + "FieldsForSQLFields.txt", fieldsString + "\n" + placeholders);
	}

	private void ForAddSQLColumns(Type mytype){
		FieldInfo[] fields = mytype.GetFields();
		string fieldsString = string.Empty;
		string previous = string.Empty;
		for(int i = 0, j = fields.Length; i < j; i++){
			Type fieldType = fields[i].FieldType;
			string columnType = string.Empty;
			if(fieldType == typeof(string)){
				columnType = "VARCHAR(100)";
			}else if(fieldType == typeof(int)){
				columnType = "INT(11)";
			}else if(fieldType == typeof(bool)){
				columnType = "TINYINT(1)";
			}else if(fieldType == typeof(float)){
				columnType = "FLOAT";
			}
			string fieldName = fields[i].Name;
			fieldName = ToSQLColumn(fieldName);
			// The separator goes before every entry but the first, so the script has no trailing
			// comma before the closing ";".
			if(i > 0){
				fieldsString = fieldsString + ",\n";
			}
			// Every column after the first is placed AFTER the previous converted name, so the
			// columns keep the field order.
			fieldsString = fieldsString + "ADD COLUMN `" + fieldName + "` " + columnType + " NULL COMMENT ''" + (i > 0 ? " AFTER `" + previous + "`" : string.Empty);
			previous = fieldName;
		}
		// The table name is converted the same way as the columns, so DeviceInfo becomes
		// device_info.
		string scriptString = "ALTER TABLE `curiousapp`.`" + ToSQLColumn(mytype.Name) + "` \n" + fieldsString + ";";
		File.WriteAllText(Application.persistentDataPath + "/" + mytype.Name + "FieldsForAddSQLColumns.txt", scriptString);
	}

	private void ForSQLWhereClause(Type mytype){
		FieldInfo[] fields = mytype.GetFields();
		string fieldsString = string.Empty;
		for(int i = 0, j = fields.Length; i < j; i++){
			string fieldName = fields[i].Name;
			fieldName = ToSQLColumn(fieldName);
			// Fields userId and name give "user_id = ? AND name = ?".
			fieldsString = fieldsString + (i > 0 ? " AND " : string.Empty) + fieldName + " = ?";
		}
		fieldsString = "WHERE " + fieldsString;
		File.WriteAllText(Application.persistentDataPath + "/" + mytype.Name + "FieldsForSQLWhereClause.txt", fieldsString);
	}

	/// <summary>
	/// Replaces each capital with its lowercase letter, preceded by "_" unless it is the first
	/// character. For "DeviceInfo", index 0 becomes "d", then index 6 becomes "_i", giving
	/// "device_info". The inserted letter is lowercase, so the next index never reprocesses it.
	/// </summary>
	private string ToSQLColumn(string fieldName){
		for(int i = 0; i < fieldName.Length; i++){
			if(char.IsUpper(fieldName[i])){
				// Each capital found is logged at error level.
				Debug.LogError(fieldName[i] + " at " + i + " is upper.");
				char upper = fieldName[i];
				fieldName = fieldName.Remove(i, 1);
				fieldName = fieldName.Insert(i, (i > 0 ? "_" : string.Empty) + char.ToLower(upper));
			}
		}
		return fieldName;
	}

}
