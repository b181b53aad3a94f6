using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Generic class for loading and storing xml data
/// </summary>
public class SaveFile
{

    /// <summary>
    /// Possible types of flag in the file
    /// </summary>
    public enum FlagType
    {
        /// <summary>
        /// The numeric value of each member is what gets written to the save (boolean 0, vector 1,
        /// floatingPoint 2, integer 3, text 4), so reordering or inserting members changes how
        /// existing saves are read.
        /// </summary>
        boolean,
        vector,
        floatingPoint,
        integer,
        text
    }
    /// <summary>
    /// Type containing fla info
    /// </summary>
    public struct Flag
    {
        public string flagName; // name of flag
        public FlagType type; // type of flag

        public float x; // used to store x fo vector flag, Unused otherwise 
        public float y; // used to store y fo vector flag, Unused otherwise 
        public float z; // used to store z fo vector flag, Unused otherwise 
      
        public bool swich; // used to store boolean fo bool flag, Unused otherwise 
        public float val; // used to store float for float flag, Unused otherwise 
        public string text; // used to store text for text flag, Unused otherwise 
        public int intVal; // used to store int for int flag, Unused otherwise 

        /// <summary>
        /// A struct constructor has to assign every field; the fields this type does not use keep
        /// these defaults.
        /// </summary>
        public Flag(string _flagName, FlagType _type)
        {
            flagName = _flagName;//name flag
            type = _type;// type flag

            x = 0;
            y = 0;
            z = 0;

            swich = false;
            val = 0;
            text = string.Empty;

            intVal = -666;
        }
    }

    /// <summary>
    /// Folder name under Application.persistentDataPath; the save path is
    /// persistentDataPath/SoftName/name.sav.
    /// </summary>
    private string _softName = "ROADRAGE"; // in which app directory can we find this save
    private string _name; // getter/setter property for name of save
    /// <summary>
    /// Kept in insertion order, and that order is the order written to the file. addFlag appends
    /// without checking names, and every lookup takes the first match, so a second flag with the
    /// same name is saved but never read.
    /// </summary>
    private List<Flag> flags = new List<Flag>();
    bool debug = false;
    //arbitrary security hack (nothing to see here :) )    
    byte[] bytes = System.Text.Encoding.ASCII.GetBytes("CHANGEME");




    /// <summary>
    /// Returns/sets the soft name
    /// </summary>
    public string SoftName
    {
        get { return _softName; }
        set { _softName = value; }
    }

    /// <summary>
    /// Returns/sets the name
    /// </summary>
    public string name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    /// <summary>
    /// Constructor, by default SaveFiles use the ROADRAGE SoftName,
    /// and directory
    /// </summary>
    /// <param name="name">Name of save file</param>
    /// <param name="isNew">Is it a new file?</param>
    public SaveFile(string name, bool isNew)
    {
        // Loading throws if the file is missing or cannot be decrypted or parsed. A new file
        // starts with no flags, and nothing reaches disk until write().
        if (!isNew)
        {
            loadFromFile(name);
        }

        this._name = name;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">Name of save file </param>
    /// <param name="dirName">Name of directorcy and SoftName</param>
    /// <param name="isNew">Is file new?</param>
   public SaveFile(string name, string dirName, bool isNew)
    {
        // SoftName has to be set before loadFromFile, because the path it reads from is built from
        // SoftName.
        this.SoftName = dirName;
        if (!isNew)
        {
            loadFromFile(name);
        }

        this._name = name;
    }

    /// <summary>
    /// Adds new vector flag
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <param name="val">Vector3 value</param>
    public void addFlag(string name, Vector3 val)
    {
        // Appended without a duplicate check; each addFlag overload sets only the field for its
        // own type.
        Flag newFlag = new Flag(name, FlagType.vector);

        newFlag.x = val.x;
        newFlag.y = val.y;
        newFlag.z = val.z;
        flags.Add(newFlag);
    }

    /// <summary>
    /// Adds new float type flag
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <param name="val">float value</param>
    public void addFlag(string name, float val)
    {
        Flag newFlag = new Flag(name, FlagType.floatingPoint);

        newFlag.val = val;
        flags.Add(newFlag);
    }

    /// <summary>
    /// Adds new bool flag
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <param name="val">bool value</param>
    public void addFlag(string name, bool val)
    {
        Flag newFlag = new Flag(name, FlagType.boolean);

        newFlag.swich = val;
        flags.Add(newFlag);
    }

    /// <summary>
    /// Adds new text flag
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <param name="text">text value</param>
    public void addFlag(string name, string text)
    {
        Flag newFlag = new Flag(name, FlagType.text);

        newFlag.text = text;
        flags.Add(newFlag);
    }

    /// <summary>
    /// Adds new int flag (the only one func to support ints
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <param name="val">Value of flag</param>
    public void addFlag(string name, int val)
    {
        // An integer flag can only be read back with getValueAsInt; getValueAsFloat rejects it as
        // the wrong type.
        Flag newFlag = new Flag(name, FlagType.integer);
        newFlag.intVal = val;
        flags.Add(newFlag);
    }

    /// <summary>
    /// Writes all stored flags to save file
    /// </summary>
    public void write()
    {
        // The file layout is <data> holding <flag> elements, each with <name>, <type> and <value>.
        // loadFromFile reads exactly this shape by element path.
        string buffer = "<data>\r\n";// here we store stuff before writing to file. 

        for (int i = 0; i < flags.Count; i++)
        {
            Flag curFlag = flags[i];
            buffer += "    <flag>\r\n";
            buffer += "        <name>" + System.Security.SecurityElement.Escape(curFlag.flagName) + "</name>\r\n";
            // The type is stored as the enum's number, not its name.
            buffer += "        <type>" + (int)curFlag.type + "</type>\r\n";
            switch (curFlag.type)
            {
                case FlagType.boolean:
                    // bool.ToString gives "True" or "False"; loading compares against "True"
                    // exactly.
                    buffer += "        <value>" + curFlag.swich + "</value>\r\n";
                    break;
                case FlagType.floatingPoint:

                    // Written with ToString and read back with float.Parse, both under the current
                    // culture, so the decimal separator has to match on both sides.
                    buffer += "        <value>" + curFlag.val.ToString() + "</value>\r\n";
                    break;
                case FlagType.vector:
                    // Vector components go in separate child elements, which loading reads as
                    // /value/x, /value/y and /value/z.
                    buffer += "        <value>" + "<x>" + curFlag.x + "</x>" + "<y>" + curFlag.y + "</y>" + "<z>" + curFlag.z + "</z>" + "</value>\r\n";
                    break;
                case FlagType.text:
                    buffer += "        <value>" + System.Security.SecurityElement.Escape(curFlag.text) + "</value>\r\n";
                    break;
                case FlagType.integer:
                    // The indentation is different here, but it has no effect because values are
                    // located by element path.
                    buffer += "			<value>" + curFlag.intVal + "</value>\r\n";
                    break;
            }
            buffer += "    </flag>\r\n";
        }

        buffer += "</data>";

        // The whole XML text is encrypted and stored as Base64, so the file on disk is a single
        // Base64 line.
        buffer = Encrypt(buffer);

        //file handling etc
        if (Directory.Exists(Application.persistentDataPath + "/" + SoftName))
        {
            // Any existing save is deleted before the new one is written.
            if (File.Exists(Application.persistentDataPath + "/" + SoftName + "/" + name + ".sav"))//save  was not being overwriten
            {
                File.Delete(Application.persistentDataPath + "/" + SoftName + "/" + name + ".sav");
                if (debug == true)
                {
                    Debug.Log("Old save file was overwritten(" + name + ").");
                }
            }
        }
        else//directory with file does not exist, create one
        {
            // Only the folder needs creating here; the StreamWriter below creates the file.
            Directory.CreateDirectory(Application.persistentDataPath + "/" + SoftName);
        }        

        using StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/" + SoftName + "/" + name + ".sav");
        sw.Write(buffer);
        sw.Flush();
        sw.Close();
        if (debug == true)
        {
            Debug.Log("Written to: " + Application.persistentDataPath + "/" + SoftName + "/" + name + ".sav");
        }
    }

    /// <summary>
    /// Loads flags from file recognised by /SoftName/
    /// </summary>
    /// <param name="fName">Name of file (don't include spaths)</param>
    private void loadFromFile(string fName)
    {
        XmlDocument doc = new XmlDocument(); //create xml handling thing
        // With no resolver, the document does not fetch external DTDs or entities while it loads.
        doc.XmlResolver = null;

        XPathNavigator nav;
        UTF8Encoding encoding = new UTF8Encoding();//create utf8 encoding

        if (!File.Exists(Application.persistentDataPath + "/" + SoftName + "/" + fName + ".sav"))//check if file to be read exists
        {
            throw new System.Exception("Save dose not exist!");
        }
        using TextReader tr = new StreamReader(Application.persistentDataPath + "/" + SoftName + "/" + fName + ".sav");



        // Decrypt throws if the file is empty, is not valid Base64, or does not decrypt; those
        // exceptions are passed on as they are.
        string dataAsString = Decrypt(tr.ReadToEnd()); // its text we read!!! not data!!!
        tr.Close();
        try{
            // Only XML parse errors are rewrapped here, and the original exception is discarded.
            doc.Load(new System.IO.MemoryStream(encoding.GetBytes(dataAsString)));// we try to load this text with XML, throw exc. if not possible.
        }catch{
            throw new Exception("Save XML has errors");
        }
        
        nav = doc.CreateNavigator();

        XPathExpression expr;
        expr = nav.Compile("/data/flag");
        XPathNodeIterator iterator = nav.Select(expr);//this creates new iterator wich moves trough flags one by one



        while (iterator.MoveNext())
        {                                          //               name
            // XPath positions and CurrentPosition both start at 1. For example, the third flag
            // gives /data/flag[3]/name.
            XPathExpression exprName = nav.Compile("/data/flag[" + iterator.CurrentPosition.ToString() + "]/name"); //get flag names, use current position situation
            XPathExpression exprType = nav.Compile("/data/flag[" + iterator.CurrentPosition.ToString() + "]/type"); //get type
            XPathExpression exprValue = nav.Compile("/data/flag[" + iterator.CurrentPosition.ToString() + "]/value");//get value

            XPathNodeIterator iteratorName = nav.Select(exprName);
            XPathNodeIterator iteratorType = nav.Select(exprType);
            XPathNodeIterator iteratorValue = nav.Select(exprValue);

            // An iterator has to be advanced once before Current points at the first match.
            iteratorName.MoveNext(); // first move to first attribute
            iteratorType.MoveNext();
            iteratorValue.MoveNext();

            // ValueAsInt parses the stored type number. A number with no matching member still
            // casts; no case below matches it, so the flag is added with its constructor defaults.
            Flag newFlag = new Flag(iteratorName.Current.Value, (FlagType)iteratorType.Current.ValueAsInt);

            switch (newFlag.type)
            {
                case FlagType.boolean:
                    {
                        // Any text other than exactly "True", including "true", reads as false.
                        newFlag.swich = iteratorValue.Current.Value == "True";

                        break;
                    }

                case FlagType.floatingPoint:
                    {

                        // Non-numeric text throws FormatException, which ends the whole load.
                        newFlag.val = float.Parse(iteratorValue.Current.Value);

                        break;
                    }
                case FlagType.vector:
                    {
                        XPathExpression exprVecx = nav.Compile("/data/flag[" + iterator.CurrentPosition.ToString() + "]/value/x");//vector has 3 parts
                        XPathExpression exprVecy = nav.Compile("/data/flag[" + iterator.CurrentPosition.ToString() + "]/value/y");//therefore we have to get these 3 parts
                        XPathExpression exprVecz = nav.Compile("/data/flag[" + iterator.CurrentPosition.ToString() + "]/value/z");

                    

                        XPathNodeIterator iteratorVecx = nav.Select(exprVecx);
                        XPathNodeIterator iteratorVecy = nav.Select(exprVecy);
                        XPathNodeIterator iteratorVecz = nav.Select(exprVecz);

                        iteratorVecx.MoveNext();
                        iteratorVecy.MoveNext();
                        iteratorVecz.MoveNext();


                        newFlag.x = float.Parse(iteratorVecx.Current.Value);
                        newFlag.y = float.Parse(iteratorVecy.Current.Value);
                        newFlag.z = float.Parse(iteratorVecz.Current.Value);

                        break;

                    }
                case FlagType.text:
                    {
                        // Value returns all the text inside <value>.
                        newFlag.text = iteratorValue.Current.Value;
                       
                        break;
                    }
                case FlagType.integer:
                    {
                        newFlag.intVal = int.Parse(iteratorValue.Current.Value);
                        break;
                    }
            }
            // Flags are appended in file order, which keeps the order used by write().
            flags.Add(newFlag);// add new flag to list
        }
    }

    /// <summary>
    /// If flag has bool type return its value, otherwise throw exc.
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <returns>Value of flag</returns>
    public bool getValueAsBoolean(string name)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            throw new System.Exception("Flag not found, use addFLag");
        }

        Flag thisFlag = getFlag(name);
        // The stored type has to match exactly; there is no conversion between types.
        if (thisFlag.type != FlagType.boolean)
        {
            throw new System.Exception("Wrong flag type");
        }
        return thisFlag.swich;

    }

    /// <summary>
    /// If flag has float type return its value, otherwise throw exc.
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <returns>Value of flag</returns>
    public float getValueAsFloat(string name)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            throw new System.Exception("Flag not found" + name + ", use addFLag");
        }

        Flag thisFlag = getFlag(name);
        if (thisFlag.type != FlagType.floatingPoint)
        {
            throw new System.Exception("Wrong flag type");
        }
        return thisFlag.val;

    }

    /// <summary>
    /// If flag has int type return its value, otherwise throw exc.
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <returns>Value of flag</returns>
    public int getValueAsInt(string name)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            throw new System.Exception("Flag not found, use addFLag");
        }

        Flag thisFlag = getFlag(name);
        if (thisFlag.type != FlagType.integer)
        {
            throw new System.Exception("Wrong flag type (type is" + thisFlag.type +")");
        }
        return thisFlag.intVal;

    }

    /// <summary>
    /// If flag has text type return its value, otherwise throw exc.
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <returns>Value of flag</returns>
     public string getValueAsText(string name)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            throw new System.Exception("Flag not found \"" + name + "\", use addFLag");
        }

        Flag thisFlag = getFlag(name);
        if (thisFlag.type != FlagType.text)
        {
            throw new System.Exception("Wrong flag type");
        }
        return thisFlag.text;

    }

     /// <summary>
     /// If flag has vecotr type return its value, otherwise throw exc.
     /// </summary>
     /// <param name="name">Name of flag</param>
     /// <returns>Value of flag</returns>
    public Vector3 getValueAsVector3(string name)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            throw new System.Exception("Flag not found, use addFLag");
        }



        Flag thisFlag = getFlag(name);
        if (thisFlag.type != FlagType.vector)
        {
            throw new System.Exception("Wrong flag type");
        }
        return new Vector3(thisFlag.x, thisFlag.y, thisFlag.z);

    }

    /// <summary>
    /// Set flag of vector flag type to new value
    /// </summary>
    /// <param name="name">Flag name</param>
    /// <param name="val">Value to be set</param>
    public void setFlag(string name, Vector3 val)
    {

        // The error message lists every existing name, each one preceded by a comma.
        if (getFlag(name).flagName == "NOTFOUND")
        {
            string flagAddText = string.Empty;
            for (int i = 0; i < flags.Count; i++)
            {
                flagAddText += "," + flags[i].flagName;
            }
            throw new System.Exception("Flag not found, current flags are: " + flagAddText + ", use addFLag");
        }

        // Never -1 here, because the existence check above has already passed.
        int index = getFlagIndex(name);
        Flag newFlag = new Flag(name, FlagType.vector);

        //is it same type?
        if (flags[index].type != FlagType.vector)
        {
            throw new System.Exception("Wrong flag type");
        }

        newFlag.x = val.x;
        newFlag.y = val.y;
        newFlag.z = val.z;
        // Removing the entry and appending a new one moves the updated flag to the end of the
        // list, and so to the end of the written file.
        flags.RemoveAt(index);
        flags.Add(newFlag);
    }

    /// <summary>
    /// Set flag of float flag type to new value
    /// </summary>
    /// <param name="name">Flag name</param>
    /// <param name="val">Value to be set</param>
    public void setFlag(string name, float val)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            string flagAddText = string.Empty;
            for (int i = 0; i < flags.Count; i++)
            {
                flagAddText += "," + flags[i].flagName;
            }
            throw new System.Exception("Flag not found, current flags are: " + flagAddText + ", use addFLag");
        }

        int index = getFlagIndex(name);
        Flag newFlag = new Flag(name, FlagType.floatingPoint);

        //is it same type?
        if (flags[index].type != FlagType.floatingPoint)
        {
            throw new System.Exception("Wrong flag type");
        }

        newFlag.val = val;
        flags.RemoveAt(index);
        flags.Add(newFlag);
    }

    /// <summary>
    /// Set flag of bool flag type to new value
    /// </summary>
    /// <param name="name">Flag name</param>
    /// <param name="val">Value to be set</param>
    public void setFlag(string name, bool val)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            string flagAddText = string.Empty;
            for (int i = 0; i < flags.Count; i++)
            {
                flagAddText += "," + flags[i].flagName;
            }
            throw new System.Exception("Flag not found, current flags are: " + flagAddText + ", use addFLag");
        }

        int index = getFlagIndex(name);
        Flag newFlag = new Flag(name, FlagType.boolean);

        //is it same type?
        if (flags[index].type != FlagType.boolean)
        {
            throw new System.Exception("Wrong flag type");
        }

        newFlag.swich = val;
        flags.RemoveAt(index);
        flags.Add(newFlag);
    }

    /// <summary>
    /// Set flag of text flag type to new value
    /// </summary>
    /// <param name="name">Flag name</param>
    /// <param name="text">Value to be set</param>
    public void setFlag(string name, string text)
    {

        if (getFlag(name).flagName == "NOTFOUND")
        {
            string flagAddText = string.Empty;
            for (int i = 0; i < flags.Count; i++)
            {
                flagAddText += "," + flags[i].flagName;
            }
            throw new System.Exception("Flag not found, current flags are: " + flagAddText + ", use addFLag");
        }

        int index = getFlagIndex(name);
        Flag newFlag = new Flag(name, FlagType.text);

        //is it same type?
        if (flags[index].type != FlagType.text)
        {
            throw new System.Exception("Wrong flag type");
        }

        newFlag.text = text;
        flags.RemoveAt(index);
        flags.Add(newFlag);
    }

    /// <summary>
    /// Set flag of int flag type to new value
    /// </summary>
    /// <param name="name">Flag name</param>
    /// <param name="val">Value to be set</param>
    public void setFlag(string name, int val)
    {
        if (getFlag(name).flagName == "NOTFOUND")
        {
            string flagAddText = string.Empty;
            for (int i = 0; i < flags.Count; i++)
            {
                flagAddText += "," + flags[i].flagName;
            }
            throw new System.Exception("Flag not found, current flags are: " + flagAddText + ", use addFLag");
        }

        int index = getFlagIndex(name);
        Flag newFlag = new Flag(name, FlagType.integer);

        //is it same type?
        if (flags[index].type != FlagType.integer)
        {
            throw new System.Exception("Wrong flag type");
        }

        newFlag.intVal = val;
        flags.RemoveAt(index);
        flags.Add(newFlag);
    }

    /// <summary>
    /// Internal method for getting flag by its name
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <returns>Respective flag, if flag name does not exist, return flag witch name is "NOTFOUND"</returns>
    private Flag getFlag(string name)
    {
        Flag flagBack = new Flag("NOTFOUND", FlagType.text);
        for (int i = 0; i < flags.Count; i++)
        {
            if (flags[i].flagName == name)
            {
                flagBack = flags[i];
                return flagBack;
            }
        }
        return flagBack;
    }

    /// <summary>
    /// Internal method to get respective indes of flag by its name
    /// </summary>
    /// <param name="name">name of flag</param>
    /// <returns>Index of flag, if flag name does not exist return -1</returns>
    private int getFlagIndex(string name)
    {
        // Returns the first matching index, or -1 if the name is absent.
        for (int i = 0; i < flags.Count; i++)
        {
            if (flags[i].flagName == name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Throws for the reserved name NOTFOUND, and for a name that is already in the list.
    /// </summary>
    private void checkFlag(string fName)
    {
        if (fName == "NOTFOUND")
        {
            throw new System.Exception("Flag cannot be called NOTFOUND");
        }
        if (getFlag(fName).flagName != "NOTFOUND")
        {
            throw new System.Exception("Flag witch chosen name already exists!");
        }
    }

    /// <summary>
    /// Return status if flag witch specified full name exists
    /// </summary>
    /// <param name="name">Name of flag</param>
    /// <returns>True if exists, false if not</returns>
    public bool hasFlag(string name)
    {
        // NOTFOUND throws instead of returning false, because getFlag cannot tell that name apart
        // from a missing flag.
        if (name == "NOTFOUND")
        {
            throw new System.Exception("Flag cannot be called NOTFOUND");
        }

        if (getFlag(name).flagName != "NOTFOUND")
        {
            return true;
        }
        return false;
    }

   private string Encrypt(string originalString)
    {

        // An empty string also throws, even though it is not null. write() always passes at least
        // the <data> wrapper.
        if (String.IsNullOrEmpty(originalString))
        {
            throw new ArgumentNullException
               ("The string which needs to be encrypted can not be null.");
        }
        using DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        using ICryptoTransform encryptor = cryptoProvider.CreateEncryptor(bytes, bytes);
        using MemoryStream memoryStream = new MemoryStream();
        using CryptoStream cryptoStream = new CryptoStream(memoryStream,
            encryptor, CryptoStreamMode.Write);
        using StreamWriter writer = new StreamWriter(cryptoStream);
        writer.Write(originalString);
        writer.Flush();
        // The writer is flushed first so all the text reaches the crypto stream before
        // FlushFinalBlock adds the padding. In the other order the tail of the text would be lost.
        cryptoStream.FlushFinalBlock();
        writer.Flush();
        // GetBuffer can return more than was written, so Length limits the output to the bytes
        // actually produced.
        return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);

    }

    private  string Decrypt(string cryptedString)
    {
        if (String.IsNullOrEmpty(cryptedString))
        {
            throw new ArgumentNullException
               ("The string which needs to be decrypted can not be null.");
        }
        using DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        using ICryptoTransform decryptor = cryptoProvider.CreateDecryptor(bytes, bytes);
        using MemoryStream memoryStream = new MemoryStream
                (Convert.FromBase64String(cryptedString));
        using CryptoStream cryptoStream = new CryptoStream(memoryStream,
            decryptor, CryptoStreamMode.Read);
        using StreamReader reader = new StreamReader(cryptoStream);
        // Reading decrypts and checks the padding; a wrong key or damaged data throws a
        // CryptographicException here.
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Returns string à la dump
    /// </summary>
    /// <returns>String à la dump</returns>
   public string ToString()
   {
       string dump = string.Empty; // this string will contain all the information about save file are flags
       int count = 0; // used to count flags

       Flag[] flags = this.flags.ToArray();
       dump = "Number of flags: " + flags.Length.ToString(); //first line, tells us number of flags

       foreach (Flag flag in flags) //go trough all flags
       {
           dump += "\r\nFlag #" + count.ToString() + " (" + flag.flagName + ")"; // first information about this flag, which number, and its name

           switch (flag.type) // output different flags
           {
               case FlagType.boolean:
                   {
                       dump += "\r\n" + "\t\t" + "Flag type: boolean, value: " + flag.swich.ToString();
                       break;
                   }

               case FlagType.floatingPoint:
                   {

                       dump += "\r\n" + "\t\t" + "Flag type: float, value: " + flag.val.ToString();
                       break;
                   }

               case FlagType.text:
                   {
                       dump += "\r\n" + "\t\t" + "Flag type: string, value: " + flag.text;
                       break;
                   }

               case FlagType.vector:
                   {
                       Vector3 temp;
                       temp = new Vector3(flag.x, flag.y, flag.z);
                       dump += "\r\n" + "\t\t" + "Flag type: Vector3, value: " + temp.ToString();
                       break;
                   }

               case FlagType.integer:
                   {
                       dump += "\r\n" + "\t\t" + "Flag type: int, value: " + flag.intVal.ToString();
                       break;
                   }
           }
           dump += "\r\nEnd flag #" + count.ToString() + " (" + flag.flagName + ")";
           count++;
       }
       return dump;
   }

   /// <summary>
   /// True only when both the folder and name.sav exist under the current SoftName.
   /// </summary>
   public bool ExistSave
   {
       get
       {
           if (Directory.Exists(Application.persistentDataPath + "/" + this._softName))
           {
               if (File.Exists(Application.persistentDataPath + "/" + this.SoftName + "/" + this.name + ".sav"))
               {
                   return true;
               }
               else
               {
                   return false;
               }
           }
           else
           {
               return false;
           }
       }
   }
}
