/*
 * A code and description pair whose only constructor needs both values; there is no parameterless
 * constructor, yet the setters still allow later changes.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroTipoOsModel
    {
        public SelRegistroTipoOsModel(int codigo, string descricao)
        {
            Codigo = codigo;
            Descricao = descricao;
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
