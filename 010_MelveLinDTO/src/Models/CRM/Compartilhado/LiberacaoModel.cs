/*
 * Groups LiberacaoModel with its PagamentosCliente rows, an update request built on
 * FiltroFichaAtendimentoModel, and a Swagger example. Valor is a decimal and DtaRecebimento is
 * nullable, while the Pagamentos list has no initializer and is null until set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class PagamentosCliente
    {
        public int Numero { get; set; }

        public string Descricao { get; set; }

        public decimal Valor { get; set; }

        public System.DateTime? DtaRecebimento {get; set;}

        public string ConferidoAberto { get; set; }
    }

    public class LiberacaoModel
    {
        public string LiberacaoFinanceiro { get; set; }

        public string DocumentacaoUsado { get; set; }

        public string Comentario { get; set; }

        public List<PagamentosCliente> Pagamentos { get; set; }
    }

    /// <summary>
    /// Inherits Contato, Ficha, Empresa and Revenda, so the request body has eight properties in
    /// all, with only four declared here.
    /// </summary>
    public class AtualizaLiberacaoModel : FiltroFichaAtendimentoModel
    {
        public int CodigoUsuario { get; set; }

        public string DocumentacaoUsado { get; set; }

        public string Comentario { get; set; }
        
        public int FormaContato { get; set; }
    }

    /// <summary>
    /// Builds a fixed sample with DocumentacaoUsado "N" and sets the inherited keys through the
    /// derived type.
    /// </summary>
    public class AtualizaLiberacaoModelExample : Swashbuckle.AspNetCore.Filters.IExamplesProvider<AtualizaLiberacaoModel>
    {
        public AtualizaLiberacaoModel GetExamples()
        {
            return new AtualizaLiberacaoModel
            {
                CodigoUsuario = 0,
                FormaContato = 1,
                Contato = 351940,
                Ficha = 54,
                Empresa = 1,
                Revenda = 1,
                DocumentacaoUsado = "N",
                Comentario = "Comentario do vendedor"
            };
        }
    }
}
