/*
 * Three small types share one namespace, declared in separate blocks that C# merges. They are a
 * filter by LayoutIndex and Filiais, a filter by Empresa and Revenda, and ObterTituloModel, which
 * holds one title with its card batch, client, bank and Operacao.
 */
namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class FiltroSelRegistroAdministradoraModel
    {
        public int LayoutIndex { get; set; }
        public string Filiais { get; set; }

        /// <summary>
        /// This explicit empty constructor behaves like the implicit default one.
        /// </summary>
        public FiltroSelRegistroAdministradoraModel() { }
    }
}

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class FiltroSelRegistrosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public FiltroSelRegistrosModel() { }
    }
}

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class ObterTituloModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string NumeroLoteCartao { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public int Departamento { get; set; }
        public string Nome { get; set; }
        public string Estabelecimento { get; set; }
        public int Banco { get; set; }
        public string DesBanco { get; set; }
        public int Operacao { get; set; }
    }
}
