/*
 * Holds the parts group filter options, and the constructor sets both strings to empty and every
 * flag and option code to false or 0 before a caller or deserializer fills them in.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class FiltrosPecasGrupo
    {
        public FiltrosPecasGrupo()
        {
            // Empty strings rather than null mean string operations on departamentos and
            // transacoesDevolucaoVenda need no null check on a fresh instance.
            departamentos = "";
            transacoesDevolucaoVenda = "";
            naoSubtrairValorFranquiaDosItens = false;
            considerarFretePorContaDestinatario = false;
            considerarFretePorContaEmitente = false;
            considerarICMSImpostos = false;
            ignorarVendasInternas = false;
            considerarIPI_ICMS_ST_ValorVenda = false;
            considerarValorIpiImpostos = false;
            // considerarRevenda, totalizarDevolucoes and opcoesDeCusto are int option codes that
            // start at 0, and no value range is enforced here.
            considerarRevenda = 0;
            totalizarDevolucoes = 0;
            opcoesDeCusto = 0;  
            
        }

        public string departamentos { get; set; }
        public string transacoesDevolucaoVenda { get; set; }
        public bool naoSubtrairValorFranquiaDosItens { get; set; }
        public bool considerarFretePorContaDestinatario { get; set; }
        public bool considerarFretePorContaEmitente { get; set; }
        public bool considerarICMSImpostos { get; set; }
        public bool ignorarVendasInternas { get; set; }
        public bool considerarIPI_ICMS_ST_ValorVenda { get; set; }
        public bool considerarValorIpiImpostos { get; set; }
        public int considerarRevenda { get; set; }
        public int totalizarDevolucoes { get; set; }
        public int opcoesDeCusto { get; set; }
    }
}
