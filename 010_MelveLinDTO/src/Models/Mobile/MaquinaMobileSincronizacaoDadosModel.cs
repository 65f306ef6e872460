/*
 * Payload and result types for syncing visit records. MaquinaMobileSincronizacaoDadosModel holds a
 * date filter and a list of visit records. Each visit, keyed by Empresa, Revenda and Contato,
 * bundles a client change, contact people, follow-up sheets, investments with nested equipment,
 * purchase interests, competitors, two action items and an action record. Five of the child types
 * inherit a single char Acao from MaquinaMobileRegistroSincronizacaoModel.
 * MaquinaMobileRetornoStatusSincronizacaoModel reports per-category counts plus the contacts that
 * failed.
 */
using System;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.Mobile
{
    public class MaquinaMobileSincronizacaoDadosModel
    {
        /// <summary>
        /// Both ends are nullable, and nothing here enforces DataInicial &lt;= DataFinal.
        /// </summary>
        public MaquinaMobilePeriodoFiltroModel Periodo { get; set; }

        /// <summary>
        /// No list in this payload has an initializer, so each is null until assigned or
        /// deserialized. Consumers must null-check before iterating.
        /// </summary>
        public List<MaquinaMobileRegistroVisitaSincronizacaoModel> RegistrosVisita { get; set; }
    }

    public class MaquinaMobilePeriodoFiltroModel
    {
        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }
    }

    /// <summary>
    /// Keyed by the same Empresa, Revenda and Contato triple that
    /// MaquinaMobileContatoComErroSincronizacaoModel carries for a failed contact.
    /// </summary>
    public class MaquinaMobileRegistroVisitaSincronizacaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public MaquinaMobileClienteSincronizacaoModel Cliente { get; set; }

        public List<MaquinaMobilePessoaContatoSincronizacaoModel> PessoasContato { get; set; }

        public List<MaquinaMobileFichaSeguimentoSincronizacaoModel> FichasSeguimento { get; set; }

        public List<MaquinaMobileInvestimentoSincronizacaoModel> Investimentos { get; set; }

        public List<MaquinaMobileInteresseCompraSincronizacaoModel> Interesses { get; set; }

        public List<MaquinaMobileConcorrenteSincronizacaoModel> Concorrentes { get; set; }

        /// <summary>
        /// Sugestoes and Reclamacoes share one type holding four per-area strings.
        /// MaquinaMobileAcaoMensagem also extends that type.
        /// </summary>
        public MaquinaMobileAcaoItemSincronizacaoModel Sugestoes { get; set; }

        public MaquinaMobileAcaoItemSincronizacaoModel Reclamacoes { get; set; }

        public MaquinaMobileRegistroAcaoSincronizacaoModel Acao { get; set; }
    }

    /// <summary>
    /// VendaEfetuada is a plain bool and reads false when omitted. Motivo is nullable, so it can
    /// stay absent.
    /// </summary>
    public class MaquinaMobileRegistroAcaoSincronizacaoModel
    {
        public DateTime? Data { get; set; }

        public string Descricao { get; set; }

        public bool VendaEfetuada { get; set; }

        public int? Motivo { get; set; }
    }

    /// <summary>
    /// Base for contact people, follow-up sheets, investments, equipment and competitors. The
    /// purchase interest and client types do not inherit it and so have no Acao.
    /// </summary>
    public class MaquinaMobileRegistroSincronizacaoModel
    {
        public char Acao { get; set; }
    }

    /// <summary>
    /// Carries only the client code and one Alteracao string. Field-level client data lives in
    /// MaquinaMobileClienteModel.
    /// </summary>
    public class MaquinaMobileClienteSincronizacaoModel
    {
        public int Cliente { get; set; }

        public string Alteracao { get; set; }
    }

    /// <summary>
    /// NroContato identifies the person within the contact. Most phone, date and choice fields are
    /// nullable, so partial entries deserialize without defaults.
    /// </summary>
    public class MaquinaMobilePessoaContatoSincronizacaoModel : MaquinaMobileRegistroSincronizacaoModel
    {
        public int NroContato { get; set; }

        public string Nome { get; set; }

        public string Cargo { get; set; }

        public string Departamento { get; set; }

        public string Email { get; set; }

        public int? Ramal { get; set; }

        public int? DddTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? DddCelular { get; set; }

        public long? Celular { get; set; }

        public DateTime? DtaNascimento { get; set; }

        public char? NivelDecisao { get; set; }

        public string TimeContato { get; set; }

        public string Hobby { get; set; }

        public char? Sexo { get; set; }

        /// <summary>
        /// A bool flag kept apart from the inherited Acao char. Both travel together on each item.
        /// </summary>
        public bool Excluido { get; set; }

        public bool ContatoPrincipal { get; set; }
    }

    /// <summary>
    /// Also has an Alteracao string. AnoFabricacao, AnoModelo and Categoria are non-nullable and
    /// read 0 when omitted.
    /// </summary>
    public class MaquinaMobileFichaSeguimentoSincronizacaoModel : MaquinaMobileRegistroSincronizacaoModel
    {
        public string Alteracao { get; set; }

        public string Chassi { get; set; }

        public string Placa { get; set; }

        public string Modelo { get; set; }

        public int AnoFabricacao { get; set; }

        public int AnoModelo { get; set; }

        public string Cor { get; set; }

        public string Combustivel { get; set; }

        public int? KmMedia { get; set; }

        public int Categoria { get; set; }

        public bool Excluido { get; set; }
    }

    public class MaquinaMobileInvestimentoSincronizacaoModel : MaquinaMobileRegistroSincronizacaoModel
    {
        public int Investimento { get; set; }

        public string Descricao { get; set; }

        public char? Situacao { get; set; }

        public DateTime? DtaPrevista { get; set; }

        public DateTime? DtaConclusao { get; set; }

        public double? ValorInvestimento { get; set; }

        public bool Concluido { get; set; }

        /// <summary>
        /// A public field, not a property, with no initializer, so it is null unless set. Each
        /// equipment entry carries its own Acao.
        /// </summary>
        public List<MaquinaMobileEquipamentoSincronizacaoModel> Equipamentos;
    }

    public class MaquinaMobileEquipamentoSincronizacaoModel : MaquinaMobileRegistroSincronizacaoModel
    {
        public int Equipamento { get; set; }

        public string Modelo { get; set; }

        public int? Quantidade { get; set; }

        public double? Preco { get; set; }

        public bool Cancelado { get; set; }

        public int? Torre { get; set; }
    }

    /// <summary>
    /// No base class, so no Acao. Novo is a plain settable bool here, unlike
    /// MaquinaMobileInteresseCompraModel, where it is derived from a char.
    /// </summary>
    public class MaquinaMobileInteresseCompraSincronizacaoModel
    {
        public string Modelo { get; set; }

        public bool Novo { get; set; }

        public DateTime? DtaPrevisaoCompra { get; set; }

        public int? Quantidade { get; set; }

        public double? Preco { get; set; }

        public int? PossibilidadeVenda { get; set; }

        public DateTime? DtaHoraNovoContato { get; set; }

        public char? MelhorPeriodo { get; set; }

        public int? FormaContatoNovo { get; set; }

        public int? Torre { get; set; }
    }

    public class MaquinaMobileConcorrenteSincronizacaoModel : MaquinaMobileRegistroSincronizacaoModel
    {
        public int ClienteConcorrente { get; set; }

        public DateTime? DtaCadastro { get; set; }

        public string Marca { get; set; }

        public string Veiculo { get; set; }

        public double? Valor { get; set; }

        public int? Quantidade { get; set; }

        public double? Taxa { get; set; }

        public double? Icms { get; set; }

        public string Vendedor { get; set; }

        public string CondicaoPagamento { get; set; }

        public string Prazo { get; set; }

        public string Observacoes { get; set; }
    }

    /// <summary>
    /// Four free-text strings, one per area. The type is reused for Sugestoes, Reclamacoes and
    /// MaquinaMobileAcaoMensagem.
    /// </summary>
    public class MaquinaMobileAcaoItemSincronizacaoModel
    {
        public string Veiculo { get; set; }

        public string Oficina { get; set; }

        public string Pecas { get; set; }

        public string Financeiro { get; set; }
    }

    /// <summary>
    /// Reports one contact by its Empresa, Revenda and Contato key, with the error text.
    /// </summary>
    public class MaquinaMobileContatoComErroSincronizacaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public string Erro { get; set; }
    }

    /// <summary>
    /// Each count is an int starting at 0. ContatosComErro starts empty, so errors can be appended
    /// directly.
    /// </summary>
    public class MaquinaMobileRetornoStatusSincronizacaoModel
    {
        public int QuantidadeContato { get; set; }

        public int QuantidadeCliente { get; set; }

        public int QuantidadePessoaContato { get; set; }

        public int QuantidadeFichaSeguimento { get; set; }

        public int QuantidadeInvestimento { get; set; }

        public int QuantidadeInteresse { get; set; }

        public int QuantidadeReclamacao { get; set; }

        public int QuantidadeSugestao { get; set; }

        public int QuantidadeConcorrente { get; set; }

        public int QuantidadeVendaEfetuada { get; set; }

        public int QuantidadeVendaPerdida { get; set; }

        public List<MaquinaMobileContatoComErroSincronizacaoModel> ContatosComErro { get; set; } = new List<MaquinaMobileContatoComErroSincronizacaoModel>();
    }

    /// <summary>
    /// Every field is nullable, so any of them may be absent.
    /// </summary>
    public class MaquinaMobilePessoaContatoDadosNaoAtualizadosSincronizacaoModel
    {
        public int? Ordem { get; set; }

        public DateTime? DtaInclusao { get; set; }

        public int? PaisCelular { get; set; }

        public int? FormacaoAcademica { get; set; }

        public char? Condutor { get; set; }
    }
}
