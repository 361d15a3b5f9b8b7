/*
 * Loads and saves a list of Criteria as XML in a file kept beside the executing assembly. open
 * sets the file path and appends the parsed criteria to the caller's list, or adds one generated
 * sample when the file is absent. save writes the given list back to that path, so open must run
 * first. isDirty is cleared by a completed load or save and is not set anywhere here.
 */
using System;
using System.Collections.Generic;
using MSProject = Interop.MSProject;
using System.Xml;
using System.IO;
using System.Reflection;


namespace selterio.scorecard
{
    public class ScorecardFile
    {
        /// <summary>
        /// Set by open; save writes to this path and fails with -1 while it is still null.
        /// </summary>
        private string scFileName = null;
        /// <summary>
        /// Becomes true only after an existing file was parsed; it stays false when the sample
        /// criteria was generated instead.
        /// </summary>
        private Boolean isFileOpen = false;

        public Boolean isDirty = false;

        public ScorecardFile()
        {
            isFileOpen = false;
        }

        public Boolean isOpen()
        {
            return isFileOpen;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, so calling it twice duplicates
        /// entries; parse errors surface as exceptions rather than a false result.
        /// </summary>
        public Boolean open(List<Criteria> criteriaList)
        {
            // CodeBase is a file URI; its local path gives the assembly's directory on Windows
            // ("C:\app") and on Mono ("/app") alike.
            string executableName = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            string executableLocation = Path.GetDirectoryName(executableName);
            scFileName = Path.Combine(executableLocation, "Belrovel.spa");

            // With no file, only the sample is added and the method returns early, leaving
            // isFileOpen and isDirty unchanged; save will later create the file at scFileName.
            if (!File.Exists(scFileName))
            {
                Criteria c = new Criteria();
                c.Name = "Sample criteria 1";
                c.Description = "This example criteria is automatically generated because the criteria file was not found on your system. You can either modify this criteria and add new criteria using Criteria Editor. ";            
                c.FilterName = "Incomplete Tasks";
                criteriaList.Add(c);
                return true;
            } 
            XmlTextReader reader = new XmlTextReader(scFileName);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            reader.XmlResolver = null;

            Criteria criteria = null;
            try
            {
                // Filter, AllFilter and Grading set fields on the current criteria, so each must
                // appear after an opening Criteria element.
                while(reader.Read())
                {
                    if(reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("Criteria"))
                        {
                            criteria = new Criteria();
                            criteria.Name = reader.GetAttribute("name");
                            criteria.Description = reader.GetAttribute("description");
                        }
                        else if (reader.Name.Equals("Filter"))
                        {
                            criteria.FilterName = reader.GetAttribute("name");
                        }
                        else if (reader.Name.Equals("AllFilter"))
                        {
                            criteria.AllFilterName = reader.GetAttribute("name");
                        }
                        else if (reader.Name.Equals("Grading"))
                        {
                            // int.Parse throws on a missing or non-numeric attribute; the reader
                            // is closed all the same.
                            criteria.Grading = int.Parse(reader.GetAttribute("type"));
                            criteria.LeftValue = int.Parse(reader.GetAttribute("left"));
                            criteria.MiddleValue = int.Parse(reader.GetAttribute("middle"));

                        }
                    } 
                    else if((reader.NodeType == XmlNodeType.EndElement) && reader.Name.Equals("Criteria"))
                    {
                        // A criteria is added at its end tag, so all of its child elements are
                        // applied first; a self-closing Criteria element yields no EndElement node
                        // and is never added.
                        criteriaList.Add(criteria);
                    }
                }
            }
            finally
            {
                reader.Close();
            }
            isFileOpen = true;
            isDirty = false;
            return true;
        }

        /// <summary>
        /// Returns -1 when the writer cannot be created, for example when the path is null or the
        /// file is locked, and 0 after writing.
        /// </summary>
        public int save(List<Criteria> criteriaList)
        {
            XmlTextWriter writer;
            try
            {
                 writer = new XmlTextWriter(scFileName, null);
            } catch(Exception) {
                return -1;
            }
            writer.Formatting = Formatting.Indented;
            // open ignores the root element and its version attribute; it only looks for the child
            // element names.
            writer.WriteStartElement("spa");
            writer.WriteAttributeString("version","1");
            foreach (Criteria c in criteriaList)
            {
                // Children are written in the order Grading, Filter, AllFilter, though open
                // accepts them in any order inside a Criteria.
                writer.WriteStartElement("Criteria");
                writer.WriteAttributeString("name", c.Name);
                writer.WriteAttributeString("description", c.Description);
                writer.WriteStartElement("Grading");
                writer.WriteAttributeString("type", c.Grading.ToString());
                writer.WriteAttributeString("left",c.LeftValue.ToString());
                writer.WriteAttributeString("middle", c.MiddleValue.ToString());
                writer.WriteEndElement();
                writer.WriteStartElement("Filter");
                writer.WriteAttributeString("name", c.FilterName);
                writer.WriteEndElement();
                writer.WriteStartElement("AllFilter");
                writer.WriteAttributeString("name", c.AllFilterName);
                writer.WriteEndElement();
                // Closes the Criteria element, producing the end tag that open uses to add the
                // entry.
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.Close();
            isDirty = false;
            return 0;
        }


    }
}
