/*
 * Flat record that puts supplier fields, service-order data and a second address block into one
 * object. Every supplier field is nullable. In the block without a supplier suffix, several
 * strings are non-nullable.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class DadosImpressaoModel
    {
        public int NroRequisicaoServ { get; set; }
        public int? Fornecedor { get; set; }
        public string? NomeFantasiaFornecedor { get; set; }
        public string? CnpjFornecedor { get; set; }
        public int? NroFornecedor { get; set; }
        public string? EnderecoFornecedor { get; set; }
        public string? ComplementoFornecedor { get; set; }
        public string? BairroFornecedor { get; set; }
        public string? CidadeFornecedor { get; set; }
        public string? TipoviaFornecedor { get; set; }
        public string? UfFornecedor { get; set; }
        public int? CepFornecedor { get; set; }
        public int? DddTelefoneFornecedor { get; set; }
        /// <summary>
        /// The number is held as a long, with its DDD in a separate int.
        /// TelefoneFornecedorFormatado carries a ready text form, so printing need not rebuild it.
        /// </summary>
        public long? TelefoneFornecedor { get; set; }
        public string? TelefoneFornecedorFormatado { get; set; }
        public int? DddFaxFornecedor { get; set; }
        public long? FaxFornecedor { get; set; }
        public int? NroOs { get; set; }
        public string? Chassi { get; set; }
        public string? Placa { get; set; }
        public int? NroLancamento { get; set; }
        public string? ServicoSolicitado { get; set; }
        /// <summary>
        /// Valor and ValorCusto are nullable decimals, so a requisition without prices still fits
        /// this model.
        /// </summary>
        public decimal? Valor { get; set; }
        public decimal? ValorCusto { get; set; }
        /// <summary>
        /// Situacao is a single nullable char, and DescricaoSituacao holds its text.
        /// </summary>
        public char? Situacao { get; set; }
        public string? DescricaoSituacao { get; set; }
        public int? UsuarioSolicitante { get; set; }
        public string? NomeUsuarioSolicitante { get; set; }
        public DateTime? DataSolicitacao { get; set; }
        public string? ObsSolicitante { get; set; }
        /// <summary>
        /// The logo travels as raw nullable bytes; a null means there is no image data.
        /// </summary>
        public byte[]? LogoRelatorioVisita { get; set; }
        /// <summary>
        /// From here on, fields carry no Fornecedor suffix. Cnpj, NomeFantasia and the address
        /// strings are non-nullable, so under nullable analysis they are expected to be filled.
        /// </summary>
        public string Cnpj { get; set; }
        public string NomeFantasia { get; set; }
        public string RevTipovia { get; set; }
        public int? NroEndereco { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string RevComplemento { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        public int? Cep { get; set; }
        public int? RevDddTelefone { get; set; }
        public long? RevTelefone { get; set; }
        public string RevTelefoneFormatado { get; set; }
        public int? RevDddFax { get; set; }
        public long? RevFax { get; set; }
        /// <summary>
        /// CodPeca is optional and sits outside both address blocks.
        /// </summary>
        public string? CodPeca { get; set; }
    }
}
