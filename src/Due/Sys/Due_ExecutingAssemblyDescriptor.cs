/*
 * Describes an assembly as an XML-serializable object. Each getter reads the assembly's name or
 * custom attributes at the moment it is called. The setters are empty, so values set during
 * deserialization are dropped and never replace what the assembly reports. The assembly is the one
 * passed to the constructor or, when none was given, whatever
 * Due_ReflectionUtils.GetApplicationAssembly returns on each access. AssemblyDescription also
 * appends the full name of every assembly loaded in the current AppDomain and a dump of the
 * AppDomain's properties. Description calls ToXml and returns its string form.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Due.Utils;
using log4net;

namespace Due.Sys {
    [ComVisible(true)]
    public class Due_ExecutingAssemblyDescriptor : Due_XmlSerializable, Due_IAssemblyDescriptor {
        public Due_ExecutingAssemblyDescriptor() {
        }

        /// <summary>
        /// A null a behaves like the parameterless constructor, because ApplicationAssembly then
        /// falls back to the application assembly lookup.
        /// </summary>
        public Due_ExecutingAssemblyDescriptor(Assembly a) {
            _applicationAssembly = a;
        }

        [XmlElement] public virtual string AssemblyTitle {
            get {
                // With inherit set to false, only attributes declared on the assembly itself are
                // read, and only the first one found is used.
                object[] attributes = ApplicationAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0) {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // Only an empty title is compared here, so a missing attribute and an empty
                    // Title both fall through to the file name.
                    if (titleAttribute.Title != "") {
                        return titleAttribute.Title;
                    }
                }
                return Path.GetFileNameWithoutExtension(ApplicationAssembly.GetName().CodeBase);
            }
            set {
                //values set via file properties
            }
        }

        [XmlElement] public virtual string AssemblyVersion {
            // Version.ToString gives every component the version defines, for example 1.2.0.0.
            get { return ApplicationAssembly.GetName().Version.ToString(); }
            set {
                //values set via file properties
            }
        }

        [XmlElement] public virtual ProcessorArchitecture AssemblyProcessorArchitecture {
            get { return ApplicationAssembly.GetName().ProcessorArchitecture; }
            set {
                //values set via file properties
            }
        }

        [XmlElement] public virtual string AssemblyDescription {
            get {
                // The text is built by concatenation in a fixed order: the assembly's own
                // description, then the list of loaded modules, then the AppDomain properties.
                string description = string.Empty;
                object[] attributes = ApplicationAssembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length > 0) {
                    description += ((AssemblyDescriptionAttribute)attributes[0]).Description;
                }

                // The blank line separates the description from the module header only when a
                // description exists, so an empty description starts directly with the header.
                if (Due_StringUtils.HasContent(description)) {
                    description += Due_StringUtils.ReturnNewLine + Due_StringUtils.ReturnNewLine;
                }

                description += "MODULI CARICATI:" + Due_StringUtils.ReturnNewLine;
                // This lists every assembly in the current AppDomain, not only
                // ApplicationAssembly, one FullName per line.
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies) {
                    description += "- " + assembly.FullName + Due_StringUtils.ReturnNewLine;
                }

                description += Due_StringUtils.ReturnNewLine + "APP DOMAIN:" + Due_StringUtils.ReturnNewLine;
                try {
                    // Reflects over the public properties of AppDomain and reads each one from the
                    // current domain with no index arguments.
                    var properties = typeof(AppDomain).GetProperties();
                    foreach (var property in properties) {
                        // A property whose getter throws is written with the CANNOT INSPECT
                        // marker, so the remaining properties are still listed.
                        try {
                            description += "- " + property.Name + " = " + property.GetValue(AppDomain.CurrentDomain, null) + Due_StringUtils.ReturnNewLine;
                        } catch {
                            description += "- " + property.Name + " = " + "CANNOT INSPECT" + Due_StringUtils.ReturnNewLine;
                        }
                    }
                } catch (Exception ex) {
                    // An exception outside the per-property try ends the dump and appends its text
                    // in place of the remaining entries.
                    description += ex.ToString();
                }

                return description;
            }
            set {
                //values set via file properties
            }
        }

        /// <summary>
        /// The result is not cached, so without a constructor argument each access calls
        /// GetApplicationAssembly again.
        /// </summary>
        public Assembly ApplicationAssembly {
            get {
                if (_applicationAssembly == null) {
                    return Due_ReflectionUtils.GetApplicationAssembly();
                } else {
                    return _applicationAssembly;
                }
            }
        }

        [XmlElement] public virtual string AssemblyProduct {
            get {
                object[] attributes = ApplicationAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0) {
                    return "";
                }

                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
            set {
                //values set via file properties
            }
        }

        [XmlElement] public virtual string AssemblyCopyright {
            get {
                object[] attributes = ApplicationAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0) {
                    return "";
                }

                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
            set {
                //values set via file properties
            }
        }

        [XmlElement] public virtual string AssemblyCompany {
            get {
                object[] attributes = ApplicationAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0) {
                    return "";
                }

                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
            set {
                //values set via file properties
            }
        }

        public string Description {
            // Serializing runs every XmlElement getter, so each call rebuilds the loaded-module
            // list and the AppDomain dump.
            get { return ToXml().ToString(); }
        }

        private Assembly _applicationAssembly;
    }
}
