/*
 * Builds the update payload for bank records and defines small supporting types.
 * FinBancoUpdateModel extends FinBancoModel: its constructor copies a long list of settings from
 * one FinBancoModel. It also takes the three key values Empresa, Revenda and Banco of the row to
 * change from a FinBancoBaseModel into Original* properties. FinBancoEstruturaUpdateModel carries
 * those same two parts as properties, matching the constructor's parameters. The remaining classes
 * hold three string parameters and lists of id and description pairs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// A property added to FinBancoModel is not carried into updates by itself: only the properties
    /// assigned in the constructor below receive the new record's values, and any other keeps its
    /// default.
    /// </summary>
    public class FinBancoUpdateModel : FinBancoModel
    {
        /// <summary>
        /// Keys as they were before the edit, taken from registroOriginal; only these three fields
        /// form the identifier here.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalBanco { get; set; }

        /// <summary>
        /// registroBase supplies the new values, including keys that may have changed;
        /// registroOriginal supplies only the keys that locate the existing row. With only this
        /// constructor declared, the class has no parameterless constructor, so an instance exists
        /// only once both source objects are at hand. A null argument throws NullReferenceException
        /// at the first property read.
        /// </summary>
        public FinBancoUpdateModel(FinBancoModel registroBase, FinBancoBaseModel registroOriginal)
        {
            // Each key is written twice, the old value into Original* and the new one into the
            // inherited property; moving a bank from Revenda 1 to Revenda 2 gives OriginalRevenda
            // 1 and Revenda 2.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalBanco = registroOriginal.Banco;
            Banco = registroBase.Banco;

            // From here on, non-key fields are copied one-for-one from registroBase;
            // registroOriginal contributes nothing further.
            NroBanco = registroBase.NroBanco;
            Agencia = registroBase.Agencia;
            Conta = registroBase.Conta;
            DesBanco = registroBase.DesBanco;
            DesAgencia = registroBase.DesAgencia;
            Convenio = registroBase.Convenio;
            AnoCheque = registroBase.AnoCheque;
            NroBordero = registroBase.NroBordero;
            PrazoCompensacao = registroBase.PrazoCompensacao;
            NroSeqRemessa = registroBase.NroSeqRemessa;
            NroSeqRetorno = registroBase.NroSeqRetorno;
            ValCqEspecial = registroBase.ValCqEspecial;
            NossoNumero = registroBase.NossoNumero;
            ModeloCheque = registroBase.ModeloCheque;
            TaxaAdministradora = registroBase.TaxaAdministradora;
            Carteira = registroBase.Carteira;
            DigitoBanco = registroBase.DigitoBanco;
            DigitoAgencia = registroBase.DigitoAgencia;
            DigitoConta = registroBase.DigitoConta;
            CodigoCedente = registroBase.CodigoCedente;
            TipoCobranca = registroBase.TipoCobranca;
            Juros = registroBase.Juros;
            Emissao = registroBase.Emissao;
            Instrucao = registroBase.Instrucao;
            Instrucao1 = registroBase.Instrucao1;
            Instrucao2 = registroBase.Instrucao2;
            ConsiderarVendas = registroBase.ConsiderarVendas;
            IdentificacaoPagto = registroBase.IdentificacaoPagto;
            ConvenioPagto = registroBase.ConvenioPagto;
            RemessaPagto = registroBase.RemessaPagto;
            RetornoPagto = registroBase.RetornoPagto;
            Cliente = registroBase.Cliente;
            NroDiasVenctoVendor = registroBase.NroDiasVenctoVendor;
            Origem = registroBase.Origem;
            ConvenioVendor = registroBase.ConvenioVendor;
            BancoCredito = registroBase.BancoCredito;
            NumeroDiasCartao = registroBase.NumeroDiasCartao;
            UsoBanco = registroBase.UsoBanco;
            Cip = registroBase.Cip;
            LocalPagamento = registroBase.LocalPagamento;
            PrazoMaxPagtoVeicGarantia = registroBase.PrazoMaxPagtoVeicGarantia;
            DiasVectoGarantiaAposVenda = registroBase.DiasVectoGarantiaAposVenda;
            TaxaCobranca = registroBase.TaxaCobranca;
            GarantiaBancaria = registroBase.GarantiaBancaria;
            ConvenioLider = registroBase.ConvenioLider;
            CodigoCedenteAlfa = registroBase.CodigoCedenteAlfa;
            Indice = registroBase.Indice;
            Administradora = registroBase.Administradora;
            Estabelecimento = registroBase.Estabelecimento;
            LayoutPagfor = registroBase.LayoutPagfor;
            ControleParticipante = registroBase.ControleParticipante;
            ContadorPgGrupo = registroBase.ContadorPgGrupo;
            LogoBloqueto = registroBase.LogoBloqueto;
            ContadorBlGrupo = registroBase.ContadorBlGrupo;
            ImprimePercValorJuros = registroBase.ImprimePercValorJuros;
            ConvenioCustodia = registroBase.ConvenioCustodia;
            RemessaCustodia = registroBase.RemessaCustodia;
            BancoAtivo = registroBase.BancoAtivo;
            CarteiraVariacao = registroBase.CarteiraVariacao;
            NumeroContrato = registroBase.NumeroContrato;
            CarteiraProposta = registroBase.CarteiraProposta;
            InstrucaoProposta = registroBase.InstrucaoProposta;
            ConsiderarBloquetoProposta = registroBase.ConsiderarBloquetoProposta;
            InstrucaoPagamento = registroBase.InstrucaoPagamento;
            InstrucaoPagamentoProposta = registroBase.InstrucaoPagamentoProposta;
            Especie = registroBase.Especie;
            InstrucaoRecebimentoCheque = registroBase.InstrucaoRecebimentoCheque;
            RevendaIntegracao = registroBase.RevendaIntegracao;
            ContaIntegracao = registroBase.ContaIntegracao;
            CodFlash = registroBase.CodFlash;
            DtaEncerramento = registroBase.DtaEncerramento;
            VencimentoFixo = registroBase.VencimentoFixo;
            Registro7 = registroBase.Registro7;
            Registro8 = registroBase.Registro8;
            Layout = registroBase.Layout;
            DestinoBloqueto = registroBase.DestinoBloqueto;
            UsarValmultaDesconto = registroBase.UsarValmultaDesconto;
            IdentEmpresa = registroBase.IdentEmpresa;
            BandeiraCartao = registroBase.BandeiraCartao;
            NroDevolucoes = registroBase.NroDevolucoes;
            BancoSerasa = registroBase.BancoSerasa;
            InformacaoRemessaPagfor = registroBase.InformacaoRemessaPagfor;
            NroDiasVenctoCnab100 = registroBase.NroDiasVenctoCnab100;
            OrigemCnab100 = registroBase.OrigemCnab100;
            GrupoCnab100 = registroBase.GrupoCnab100;
            TransacaoCnab100 = registroBase.TransacaoCnab100;
            LocalizacaoCnab100 = registroBase.LocalizacaoCnab100;
            ModalidadeCarteira = registroBase.ModalidadeCarteira;
            CalculaAtraso = registroBase.CalculaAtraso;
            TipoEntrega = registroBase.TipoEntrega;
            MultaAtrasoBloqueto = registroBase.MultaAtrasoBloqueto;
            TipoCarteira = registroBase.TipoCarteira;
            MultaRemessa = registroBase.MultaRemessa;
            JurosRemessa = registroBase.JurosRemessa;
            ValMinimoJ52 = registroBase.ValMinimoJ52;
            TaxaAdministradoraTr = registroBase.TaxaAdministradoraTr;
            OcorrenciaDevolCarteira = registroBase.OcorrenciaDevolCarteira;
            UsaHubbancarioCp = registroBase.UsaHubbancarioCp;
            UsaHubbancarioCr = registroBase.UsaHubbancarioCr;
            ConciliadoraProduto = registroBase.ConciliadoraProduto;
            ConciliadoraOperadora = registroBase.ConciliadoraOperadora;
            ConciliadoraModalidade = registroBase.ConciliadoraModalidade;
            OrigemPagamento = registroBase.OrigemPagamento;
            ItauClientId = registroBase.ItauClientId;
            ItauClientSecret = registroBase.ItauClientSecret;
            ItauChave = registroBase.ItauChave;
            UsaItauOnline = registroBase.UsaItauOnline;
            ItauScope = registroBase.ItauScope;
            AredondarNaPrimeiraParcela = registroBase.AredondarNaPrimeiraParcela;
            Nossonumero17digBb = registroBase.Nossonumero17digBb;
            ContadorBlGrupoEmpresa = registroBase.ContadorBlGrupoEmpresa;
            TipoArredondamento = registroBase.TipoArredondamento;
            EqualsAdquirente = registroBase.EqualsAdquirente;
            EqualsBandeiraCartao = registroBase.EqualsBandeiraCartao;
            LinkboletoNomebanco = registroBase.LinkboletoNomebanco;
            LinkboletoUrlbanco = registroBase.LinkboletoUrlbanco;
            LinkboletoInstrucao = registroBase.LinkboletoInstrucao;
            BancoBloqueadoCr = registroBase.BancoBloqueadoCr;
            BancoBloqueadoCp = registroBase.BancoBloqueadoCp;
            BancoBloqueadoCt = registroBase.BancoBloqueadoCt;
            BancoBloqueadoCh = registroBase.BancoBloqueadoCh;
            BancoBloqueadoAd = registroBase.BancoBloqueadoAd;
            TipoBanco = registroBase.TipoBanco;
            DiasLimitePagamento = registroBase.DiasLimitePagamento;
        }
    }

    /// <summary>
    /// Pairs the new data with the identifier of the row to change. The two properties line up with
    /// the FinBancoUpdateModel constructor parameters in the same order, new data then identifier,
    /// and both are null until set.
    /// </summary>
    public class FinBancoEstruturaUpdateModel
    {
        public FinBancoModel NovosDadosRegistro { get; set; }
        public FinBancoBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// All three values are strings, including the ones named like switches; no parsing or
    /// validation happens in this type.
    /// </summary>
    public class FinParametrosBanco
    {
        public string WebserviceConciliadorDTEF { get; set; }
        public string UtilizaIntegraConciliadora { get; set; }
        public string BloqAcresBancoEstab {get; set;}
    }

    /// <summary>
    /// Id is a non-nullable int, so it reads 0 if never set.
    /// </summary>
    public class ItemCombo
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }

    /// <summary>
    /// The three lists share their names with the ConciliadoraProduto, ConciliadoraOperadora and
    /// ConciliadoraModalidade values copied in FinBancoUpdateModel. Each list is null until
    /// assigned, not empty.
    /// </summary>
    public class CombosConciliadora
    {
        public List<ItemCombo> ConciliadoraProduto { get; set; }
        public List<ItemCombo> ConciliadoraOperadora { get; set; }
        public List<ItemCombo> ConciliadoraModalidade { get; set; }
    }
}
