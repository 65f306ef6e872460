/*
 * Generic table payload made of column definitions plus rows of any type T.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class EstruturaBaseVisaoVendedorModel<T>
    {
        public List<EstruturaRelacionamentoColunas> Colunas { get; set; }
        public List<T> DadosTabela { get; set; }
    }
}
