namespace AppFramework.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Merge re-adds every enumerated id with its own text; Add keeps an id that is already
    /// present, so the dictionary is not changed during the loop.
    /// </summary>
    public static class StringResourceContainerExtensions
    {
        /// <summary>
        /// 동일한 식별자를 가진 문자열 리소스 컨테이너 요소를 병합합니다. 
        /// </summary>
        /// <param name="container">문자열 리소스 컨테이너</param>
        public static void Merge(this IStringResourceContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(paramName: nameof(container), message: "Value cannot be null.");

            // 식별자 목록 가져오기 
            foreach (string id in container)
                container.Add(id, container[id]);
        }
    }

    /// <summary>
    /// 문자열 리소스 컨테이너 클래스
    /// </summary>
    public sealed class StringResourceContainer : IStringResourceContainer
    {
        /// <summary>
        /// Not synchronised; each instance should be used from one thread at a time.
        /// </summary>
        private readonly Dictionary<string, string> _dict = new Dictionary<string, string>(); // 리소스 사전 

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public StringResourceContainer() { }

        /// <summary>
        /// StringTableResource가 전달한 사전 개체를 초기값으로 설정
        /// </summary>
        internal StringResourceContainer(Dictionary<string, string> dict)
        {
            // Uses the given dictionary directly, so later changes made by the caller show up in
            // this container.
            _dict = dict;
        }

        /// <summary>
        /// 로캘 ID 
        /// </summary>
        public int LocaleID { get; set; }

        /// <summary>
        /// 문자열 리소스 항목 개수 
        /// </summary>
        public int Count
        {
            get => _dict.Count;
        }

        /// <summary>
        /// 지정된 Key와 연관된 문자열 리소스 반환 
        /// </summary>
        /// <param name="id">예제) "MessageBox.OK"</param>
        /// <returns>문자열 리소스</returns>
        public string this[string id]
        {
            get
            {
                if (id == null)
                    throw new ArgumentNullException(nameof(id), "Value cannot be null.");

                if (string.IsNullOrWhiteSpace(id))
                    throw new ArgumentException("Value is invalid.", nameof(id));

                // An unknown id throws KeyNotFoundException with the id in the message; use TryGet
                // to check without an exception.
                if (!_dict.TryGetValue(id, out string s))
                    throw new KeyNotFoundException("Resource ID not found. >> " + id);

                return s;
            }
        }

        /// <summary>
        /// 지정된 항목 식별자가 존재하는가?
        /// </summary>
        /// <param name="id">항목 식별자</param>
        /// <returns>true = 존재함, false = 존재하지 않음</returns>
        public bool Contains(string id)
        {
            // Parameter Validation
            if (id == null)
                throw new ArgumentNullException(nameof(id), "Value cannot be null.");

            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Value is invalid.", nameof(id));

            return _dict.ContainsKey(id);
        }

        /// <summary>
        /// 문자열 리소스 항목을 찾습니다. 이 메서드는 가급적 indexer 을 사용하는 것이 좋습니다. 
        /// </summary>
        /// <param name="id">항목 식별자</param>
        /// <param name="value">문자열 리소스 항목이 반환된 경우 값이 설정됨</param>
        /// <returns>true = 성공, false = 실패</returns>
        public bool TryGet(string id, out string value)
        {
            // Parameter Validation
            if (id == null)
                throw new ArgumentNullException(nameof(id), "Value cannot be null.");

            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Value is invalid.", nameof(id));

            return _dict.TryGetValue(id, out value);
        }

        /// <summary>
        /// 항목 추가 
        /// </summary>
        /// <param name="id">항목 식별자</param>
        /// <param name="value">항목 값</param>
        /// <returns>true = 추가됨, false = 이미 존재함</returns>
        public bool Add(string id, string value)
        {
            // Parameter Validation
            if (id == null)
                throw new ArgumentNullException(nameof(id), "Value cannot be null.");

            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Value is invalid.", nameof(id));

            // Null text is rejected, so a successful lookup never returns null.
            if (value == null)
                throw new ArgumentNullException(nameof(value), "Value cannot be null.");

            // An existing id is kept and false is returned; to replace a text, Remove it first.
            if (_dict.ContainsKey(id))
                return false; // 이미 존재함 

            _dict.Add(id, value);
            return true;
        }

        /// <summary>
        /// 항목 삭제 
        /// </summary>
        /// <param name="id">항목 식별자</param>
        /// <returns>true = 삭제됨, false = 존재하지 않음</returns>
        public bool Remove(string id)
        {
            // Parameter Validation
            if (id == null)
                throw new ArgumentNullException(nameof(id), "Value cannot be null.");

            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Value is invalid.", nameof(id));

            return _dict.Remove(id);
        }

        /// <summary>
        /// 항목을 모두 삭제 
        /// </summary>
        public void Clear()
        {
            _dict.Clear();
        }

        /// <summary>
        /// 이 컬렉션의 열거자를 리턴 
        /// </summary>
        /// <returns>이 컬렉션의 열거자</returns>
        public IEnumerator<string> GetEnumerator()
        {
            // Enumerates the resource ids; the indexer gives their texts.
            return _dict.Keys.GetEnumerator();
        }

        // Explicit Interface Implementations 
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dict.Keys.GetEnumerator();
        }
    }

    /// <summary>
    /// 문자열 리소스 컨테이너 예외 
    /// </summary>
    public class StringResourceContainerException : FrameworkException
    {
        public StringResourceContainerException() { }

        public StringResourceContainerException(string message) : base(message) { }

        public StringResourceContainerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
