using System;
using System.Runtime.InteropServices;
using P7ZipSharp;

namespace P7ZipSharp
{
    /// <summary>
    /// Base for all wrappers. It reads the vtable once, binds QueryInterface, AddRef and Release
    /// from slots 0 to 2, and offsets every other slot by the detected number of destructor slots.
    /// </summary>
    public class IUnknown_Wrapper : IUnknown, IInterfaceCallbackOwner
    {
        protected IntPtr ThisPtr { get; }
        protected IntPtr VtblPtr { get; }

        /// <summary>
        /// Read from the shared detector each time. It throws if no wrapper has initialized the
        /// detector yet.
        /// </summary>
        protected int DestructorsOffset => VTableLayoutDetector.GetDestructorsOffset();

        private InterfaceCallbackOwner _callbackOwner;
        private IUnknown_QueryInterface _queryInterface;
        private IUnknown_AddRef _addRef;
        private IUnknown_Release _release;

        public void AddInterfaceCallback(IUnknown_Callback unknownCallback)
        {
            _callbackOwner.AddInterfaceCallback(unknownCallback);
        }

        /// <summary>
        /// Values below 64 KB are rejected, which also rules out null.
        /// </summary>
        private static bool IsValidFunctionPointer(IntPtr ptr)
        {
            // Проверяем, что указатель в допустимом диапазоне
            // Первые 64KB адресного пространства зарезервированы
            return ptr.ToInt64() >= 0x1_0000; // 64 KB
        }

        /// <summary>
        /// The first wrapper created fixes the layout for all of them. Later calls leave the
        /// detected offset alone, even if expectedInterfaceMethodCount differs.
        /// </summary>
        public IUnknown_Wrapper(IntPtr thisPtr, int expectedInterfaceMethodCount)
        {
            _callbackOwner = new InterfaceCallbackOwner();

            ThisPtr = thisPtr;
            // thisPtr must point to a live object whose first field is its vtable pointer; a null
            // pointer fails here.
            VtblPtr = Marshal.ReadIntPtr(thisPtr);

            // Инициализируем детектор для первого создания
            VTableLayoutDetector.InitializeIfNeeded(thisPtr, expectedInterfaceMethodCount);


            // Базовые методы IUnknown всегда одинаковые
            IntPtr queryInterfacePtr = Marshal.ReadIntPtr(VtblPtr, 0 * IntPtr.Size);
            _queryInterface = Marshal.GetDelegateForFunctionPointer<IUnknown_QueryInterface>(queryInterfacePtr);

            IntPtr addRefPtr = Marshal.ReadIntPtr(VtblPtr, 1 * IntPtr.Size);
            _addRef = Marshal.GetDelegateForFunctionPointer<IUnknown_AddRef>(addRefPtr);

            IntPtr releasePtr = Marshal.ReadIntPtr(VtblPtr, 2 * IntPtr.Size);
            _release = Marshal.GetDelegateForFunctionPointer<IUnknown_Release>(releasePtr);
        }

        /// <summary>
        /// Универсальный метод для получения интерфейсных методов с учетом структуры vtable
        /// </summary>
        /// <param name="methodIndex">Относительный индекс метода (0 = первый метод интерфейса)</param>
        protected T GetInterfaceMethod<T>(int methodIndex) where T : Delegate
        {
            // Индекс в vtable: 3 (IUnknown) + DestructorsOffset + methodIndex
            int vtableIndex = 3 + DestructorsOffset + methodIndex;

            IntPtr methodPtr;
            try
            {
                // ReadIntPtr cannot know the table's length, so an index past the end may read
                // unrelated memory instead of throwing.
                methodPtr = Marshal.ReadIntPtr(VtblPtr, vtableIndex * IntPtr.Size);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Индекс вышел за пределы vtable
                return default(T);
            }
            catch (AccessViolationException)
            {
                // Недоступная память
                return default(T);
            }

            // A rejected pointer becomes a null delegate, so calling that method later throws
            // NullReferenceException rather than jumping to a bad address.
            if (!IsValidFunctionPointer(methodPtr))
            {
                return default(T);
            }

            try
            {
                // Any failure to build the delegate also ends up as null instead of an exception.
                return Marshal.GetDelegateForFunctionPointer<T>(methodPtr);
            }
            catch
            {
                return default(T);
            }
        }

        public HRESULT QueryInterface(ref Guid iid, out IntPtr outObject)
        {
            return _queryInterface(ThisPtr, ref iid, out outObject);
        }

        /// <summary>
        /// AddRef and Release return the native reference count; the wrapper never calls them on
        /// its own.
        /// </summary>
        public uint AddRef()
        {
            return _addRef(ThisPtr);
        }

        public uint Release()
        {
            return _release(ThisPtr);
        }
    }

    /// <summary>
    /// Статический класс для автоматического определения структуры vtable
    /// </summary>
    public static class VTableLayoutDetector
    {
        /// <summary>
        /// The value -1 means not yet detected. Otherwise it is 2 or 0, and once set it never
        /// changes for the process.
        /// </summary>
        private static int _destructorsOffset = -1;
        private static readonly object _lock = new object();

        /// <summary>
        /// Инициализирует детектор на основе первого полученного объекта
        /// </summary>
        public static void InitializeIfNeeded(IntPtr sampleThisPtr, int expectedInterfaceMethodCount)
        {
            // This unlocked read is a fast path; the check is repeated inside the lock so that
            // only one thread performs detection.
            if (_destructorsOffset != -1)
            {
                // Уже инициализирован
                return;
            }

            lock (_lock)
            {
                if (_destructorsOffset != -1)
                {
                    // Двойная проверка
                    return;
                }

                // Layout with destructor slots is tried first. With no destructor slots, index 5
                // holds the third interface method, which passes the check too, so trying offset 0
                // first would never detect the offset of 2.
                IntPtr vtablePtr = Marshal.ReadIntPtr(sampleThisPtr);

                // Пробуем оба возможных варианта

                // Вариант 1: два деструктора после методов IUnknown (offset = 2)
                if (TryGetValidOffset(vtablePtr, 3 + 2, expectedInterfaceMethodCount))
                {
                    _destructorsOffset = 2;
                    return;
                }

                // Вариант 2: методы интерфейса сразу после IUnknown (offset = 0)
                if (TryGetValidOffset(vtablePtr, 3 + 0, expectedInterfaceMethodCount))
                {
                    _destructorsOffset = 0;
                    return;
                }

                // Если ни один вариант не подошел, выбрасываем исключение
                throw new InvalidOperationException("Не удалось определить структуру vtable.");
            }
        }

        /// <summary>
        /// Возвращает текущее смещение деструкторов
        /// </summary>
        public static int GetDestructorsOffset()
        {
            if (_destructorsOffset == -1)
            {
                throw new InvalidOperationException("VTableLayoutDetector не был инициализирован.");
            }
            return _destructorsOffset;
        }

        /// <summary>
        /// At most the first three slots are checked. For example, with methodCount 1 and
        /// startOffset 5, only slot 5 has to be 64 KB or more.
        /// </summary>
        private static bool TryGetValidOffset(IntPtr vtablePtr, int startOffset, int methodCount)
        {
            int validMethodsCount = 0;

            // Проверяем первые несколько методов после деструкторов
            for (int i = 0; i < Math.Min(methodCount, 3); i++)
            {
                int vtableIndex = startOffset + i;

                // If the table is shorter than startOffset + 3 entries, this read goes past it.
                IntPtr methodPtr = Marshal.ReadIntPtr(vtablePtr, vtableIndex * IntPtr.Size);

                // Простая валидация - указатель не должен быть нулевым или слишком маленьким
                if (methodPtr.ToInt64() < 0x1_0000) // 64KB
                {
                    break;
                }

                validMethodsCount++;
            }

            // Все проверенные методы должны быть валидными
            return validMethodsCount >= Math.Min(3, methodCount);
        }
    }
}
