namespace AppFramework.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Xml;

    public sealed class JsonConfigurationLoader : ConfigurationLoaderBase
    {
        public JsonConfigurationLoader() { }

        /// <summary>
        /// Reads the whole stream as UTF-8 text and copies it into a memory stream, so the
        /// serializer never reads the file stream directly.
        /// </summary>
        protected override void OnLoad(Stream stream, IConfiguration config, IConfigurationPropertyValueConverter valueConverter)
        {
            // UTF-8 형식으로 파일 내용을 읽어서, 메모리 스트림 생성 
            MemoryStream memoryStream;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                string s = reader.ReadToEnd();
                memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(s));
            }

            try
            {
                // 사전 형식으로 JSON을 읽기 위한 설정 개체를 생성한다. 
                DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings()
                {
                    UseSimpleDictionaryFormat = true // 사전 형식을 사용 (null 을 처리하기 위해) 
                };

                // 콜렉션(배열)으로 출력한다.
                // Json Deserialize
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Property[]), settings);
                // The file must hold a JSON array of objects with the fields id, readOnly,
                // valueType and value; the value is kept as a string and converted below.
                foreach (Property prop in (Property[])serializer.ReadObject(memoryStream))
                {
                    // 설정 식별자 확인 
                    if (string.IsNullOrWhiteSpace(prop.ID))
                        throw new ConfigurationException($@"Configuration property id is invalid.");

                    // 설정 값 형식 확인
                    if (string.IsNullOrWhiteSpace(prop.ValueType))
                        throw new ConfigurationException($@"Configuration property value type is invalid. >> ID = {prop.ID}");

                    // 설정 값 형식 개체(Type)를 변환하여 가져온다. 
                    if (!valueConverter.ToValueType(prop.ValueType, out Type valueType))
                        throw new ConfigurationException($@"Configuration property value type is invalid. >> ID = {prop.ID}, ValueType = {prop.ValueType}");

                    // A missing or null value stays null without any conversion, so a property
                    // with no value can be loaded.
                    object value = null;

                    // 설정 값을 변환한다. 
                    if (prop.Value != null)
                    {
                        if (!valueConverter.ToValue(valueType, prop.Value, out value))
                            throw new ConfigurationException($@"Configuration property value is invalid. >> ID = {prop.ID}, ValueType = {prop.ValueType}, Value = {prop.Value}");
                    }

                    // 설정 클래스에 설정 목록을 추가한다. 
                    config.Add(new ConfigurationProperty(prop.ID, prop.IsReadOnly, valueType, value), overwrite: true);
                }
            }
            finally
            {
                // The memory stream is disposed even when a bad entry throws partway through;
                // properties added before that point stay in the configuration.
                memoryStream.Dispose();
            }
        }

        protected override void OnSave(Stream stream, IConfiguration config, IConfigurationPropertyValueConverter valueConverter)
        {
            // 파일에서 저장할 수 없는 값 제거 
            List<Property> list = new List<Property>();
            foreach (IConfigurationProperty prop in config)
            {
                // 읽기 전용 설정인가?
                if (prop.IsReadOnly)
                    continue;

                string value; // 개체를 문자열로 변환한 값 

                // 개체 값을 문자열로 변환 
                if (!valueConverter.ToString(prop.Value, out value))
                    throw new ConfigurationException($@"Failed to convert configuration property value. >> ID = {prop.ID}, ValueType = {prop.ValueType}");

                // 목록에 개체 추가 
                list.Add(new Property()
                {
                    ID = prop.ID,
                    IsReadOnly = prop.IsReadOnly,
                    ValueType = prop.ValueType.FullName,
                    Value = value
                });
            }

            // UTF-8 형식으로 파일을 생성한다. (들여쓰기 사용) 
            using (XmlDictionaryWriter writer = JsonReaderWriterFactory.CreateJsonWriter(stream, Encoding.UTF8, true, true, "  "))
            {
                // 사전 형식 설정 개체 생성 
                DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings()
                {
                    UseSimpleDictionaryFormat = true // 사전 형식을 사용 (null 을 처리하기 위해) 
                };

                // Json Serialize
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<Property>), settings);
                serializer.WriteObject(writer, list);
                writer.Flush();
            }
        }

        /// <summary>
        /// 설정 속성
        /// </summary>
        [DataContract]
        private class Property
        {
            /// <summary>
            /// ID
            /// </summary>
            [DataMember(Name = "id", Order = 0)]
            public string ID { get; set; }

            /// <summary>
            /// 읽기 전용 설정 여부 
            /// </summary>
            [DataMember(Name = "readOnly", Order = 1)]
            public bool IsReadOnly { get; set; }

            /// <summary>
            /// 설정 값 형식
            /// </summary>
            [DataMember(Name = "valueType", Order = 2)]
            public string ValueType { get; set; }

            /// <summary>
            /// 설정 값
            /// </summary>
            [DataMember(Name = "value", Order = 3)]
            public string Value { get; set; }
        }
    }
}
