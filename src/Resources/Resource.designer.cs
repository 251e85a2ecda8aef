// The resource ids, in the form that Xamarin.Android generates from Resources/.
namespace KAlarm
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int OK_button = 0x7f080000;
        }

        public partial class Layout
        {
            public const int main = 0x7f0a0000;
        }
    }
}
