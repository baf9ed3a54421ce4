/*
 * WindowParams with an added Content string.
 */
namespace melnera
{
    public class NewWindowParams : WindowParams
    {
        public string Content { get; set; }
    }
}
