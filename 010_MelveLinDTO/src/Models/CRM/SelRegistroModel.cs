/*
 * Request models that extend one another: the base holds only the Selecionados string, and each
 * subclass adds one filter, so the family model carries Selecionados, Empresa, Marca and Familia.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class SelRegistroBaseModel
    {
        public string Selecionados { get; set; }
    }

    public class SelRegistroEmpModel : SelRegistroBaseModel
    {
        public int Empresa { get; set; }
    }

    public class SelRegistroEmpRevModel : SelRegistroEmpModel
    {
        public int Revenda { get; set; }
    }

    public class SelRegistroMarcaModel : SelRegistroEmpModel
    {
        public string Marca { get; set; }
    }

    public class SelRegistroFamiliaFaaModel : SelRegistroMarcaModel
    {
        /// <summary>
        /// Nullable, so a request can leave the family filter unset while still giving Marca and
        /// Empresa.
        /// </summary>
        public int? Familia { get; set; }
    }

    public class SelRegistroModeloModel : SelRegistroEmpModel
    {
        public string Modelo { get; set; }
    }
}
