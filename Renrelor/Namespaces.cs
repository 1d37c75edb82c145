// Namespaces that files of this project name in using directives and that hold no type yet.
namespace CommonUI.Event
{
}

namespace Renrelor.Descriptions
{
}
