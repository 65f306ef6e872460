/*
 * A single flag, CodigoH3sVisible, which reads false until set.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCargoInicializa
    {
        public bool CodigoH3sVisible { get; set; }
    }
}
