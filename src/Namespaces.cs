// Namespaces that files name in a using directive but take no member from.
namespace Datatables
{
}

namespace Extensions
{
}

namespace GameDataConfig
{
}
