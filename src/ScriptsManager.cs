// Imported by GameManager.cs and HintController.cs; it holds no types of its own.
namespace Scripts.Manager
{
}
