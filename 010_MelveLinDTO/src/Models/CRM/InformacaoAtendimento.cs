/*
 * Data holders for CRM service information, none with validation attributes.
 * CacContatoInfoAtendimento nests a DadosBasicosNota holding stock item, last supplier and last
 * purchase date. CacContatoInventarioModel lists a contact's users, types, form and origin.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoInfoAtendimento
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// An Int32 here, so it holds values only up to 2147483647, unlike the Int64 contact
        /// numbers in the other CRM models.
        /// </summary>
        public int Contato { get; set; }
        public string NomeCliente { get; set; }
        public string NomeUsuario { get; set; }
        public string Observacao { get; set; }
        public string Fonte { get; set; }
        public string Situacao { get; set; }
        public string DesSituacao { get; set; }
        public string DesRevenda { get; set; }
        public string Marca { get; set; }
        public Int32 Departamento { get; set; }
        public decimal PrecoReposicao { get; set; }
        public DateTime DtaContato { get; set; }
        public string Origem { get; set; }
        public string DescricaoOrigem { get; set; }
        /// <summary>
        /// Reference to the nested note data; null until assigned.
        /// </summary>
        public DadosBasicosNota DadosNota { get; set; }

    }

    public class DadosBasicosNota
    {
        public int ItemEstoque { get; set; }
        public string NomeUltimoFornecedor { get; set; }
        /// <summary>
        /// Non-nullable, so a missing purchase date shows as DateTime.MinValue.
        /// </summary>
        public DateTime DtaUltimaCompra { get; set; }
    }

    public class CacContatoInventarioModel
    {
        public Int32 Empresa { get; set; }
        public Int32 Revenda { get; set; }
        public Int32 Contato { get; set; }
        public DateTime DataContato { get; set; }
        public string Situacao { get; set; }
        //Descricao - /* DES_CONTATO */
        public string DesContato { get; set; }
        public string AtivoPassivo { get; set; }
        public Int32 Departamento { get; set; }
        /// <summary>
        /// TipoContato, SubTipoContato, Cliente and FormaContato are nullable, while the three user
        /// codes default to 0 when absent.
        /// </summary>
        public Int64? TipoContato { get; set; }
        public Int64? SubTipoContato { get; set; }
        public Int32 UsuarioAbriu { get; set; }
        public Int32 UsuarioEncaminhadoOriginal { get; set; }
        public Int32 UsuarioEncaminhado { get; set; }
        public Int64? Cliente { get; set; }
        public int? FormaContato { get; set; }
        public string Origem { get; set; }
    }
}
