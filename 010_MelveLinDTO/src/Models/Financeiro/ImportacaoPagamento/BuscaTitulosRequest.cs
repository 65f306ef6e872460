/*
 * Defines a title search request narrowed by Filiais, Estabelecimento, Cliente, Nsu and Valor.
 * BuscaTitulosResponse is the per-title result row, with bank and administrator-fee fields.
 * ObterBancoRequest looks up a Banco within Filiais.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class BuscaTitulosRequest
    {
        public string Filiais { get; set; }
        public string Estabelecimento { get; set; }
        /// <summary>
        /// Cliente is a string here but an int in BuscaTitulosResponse.
        /// </summary>
        public string Cliente { get; set; }
        public string Nsu { get; set; }
        /// <summary>
        /// Valor is a non-nullable decimal, so a request that omits it carries 0.
        /// </summary>
        public decimal Valor { get; set; }
    }
    public class BuscaTitulosResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public int Cliente { get; set; }
        public decimal ValTitulo { get; set; }
        public int Departamento { get; set; }
        public int Origem { get; set; }
        public string Nome { get; set; }
        public DateTime DtaVencimento { get; set; }
        public int Banco { get; set; }
        public string DesBanco { get; set; }
        public string Nsu { get; set; }
        public decimal TaxaAdministradora { get; set; }        
    }

    public class ObterBancoRequest
    {
        public string Filiais { get; set; }
        public string Banco { get; set; }
    }
}
