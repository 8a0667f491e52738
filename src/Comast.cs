/*
 * The platform's common package (Comast) that OpenInterface names; nothing of it is used.
 */
namespace Comast
{
}
