using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Scheduled export job for one report type. It is built from a generic GerAgendamentoModel by
    /// copying each shared field.
    /// </summary>
    public class ToyAgendaSGMPModelINF : GerAgendamentoBaseModel
    {
        public ToyAgendaSGMPModelINF()
        { }
        /// <summary>
        /// The shape of ParametrosFiltro depends on the job type, so each of these classes parses
        /// the stored configuration into its own ToySGMPModel type.
        /// </summary>
        public ToyAgendaSGMPModelINF(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // Any parse failure is swallowed and ParametrosFiltro becomes null. Consumers must
            // treat null as "use default filters" rather than expect an exception.
            try
            {
                this.ParametrosFiltro = agenda.GetConfiguracaoJson<ToySGMPModelINF>();
            }
            catch (Exception) // Caso não consiga faz o parse da configuração para retornar os defaults
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            // The source property is named CorpoMensagemTexto, so this one mapping does not follow
            // the same-name pattern.
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            // Always null at construction, which marks the job as not yet processed in this run.
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }
        public string TextoParaCorpoDaMensagem { get; set; }
        public ToySGMPModelINF ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        /// <summary>
        /// Declared here in addition to the base class, so the copied Menu value is the one held by
        /// this type.
        /// </summary>
        public int Menu { get; set; }
        /// <summary>
        /// Diretório do menu onde se encontra o formulário
        /// </summary>
        [MaxLength(50)]
        public string Diretorio { get; set; }
        /// <summary>
        /// Nome do componente que gera a geração de arquivos como por exemplo 'frmCTR010.js'
        /// ou seja, o arquivo que representa o programa que faz a geração de arquivo
        /// </summary>
        [MaxLength(100)]
        public string Formulario { get; set; }
        /// <summary>
        /// Código do panel da geração do arquivo. Por exemplo, para a tela de nota fiscal 'pnlNF'
        /// </summary>
        [MaxLength(30)]
        public string Panel { get; set; }
        /// <summary>
        /// Valores do filtro selecionado
        /// Serão serializados no formato JSON
        /// </summary>
        public string Configuracao { get; set; }
    }
    /// <summary>
    /// Same structure as the INF job, but filters are parsed as ToySGMPModelNFB. Any change to the
    /// copy list should be made in all six classes.
    /// </summary>
    public class ToyAgendaSGMPModelNFB : GerAgendamentoBaseModel
    {
        public ToyAgendaSGMPModelNFB()
        { }
        public ToyAgendaSGMPModelNFB(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // A malformed configuration leaves ParametrosFiltro null instead of failing the whole
            // job load.
            try
            {
                this.ParametrosFiltro = agenda.GetConfiguracaoJson<ToySGMPModelNFB>();
            }
            catch (Exception) // Caso não consiga faz o parse da configuração para retornar os defaults
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }
        public string TextoParaCorpoDaMensagem { get; set; }
        public ToySGMPModelNFB ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
        /// <summary>
        /// Diretório do menu onde se encontra o formulário
        /// </summary>
        [MaxLength(50)]
        public string Diretorio { get; set; }
        /// <summary>
        /// Nome do componente que gera a geração de arquivos como por exemplo 'frmCTR010.js'
        /// ou seja, o arquivo que representa o programa que faz a geração de arquivo
        /// </summary>
        [MaxLength(100)]
        public string Formulario { get; set; }
        /// <summary>
        /// Código do panel da geração do arquivo. Por exemplo, para a tela de nota fiscal 'pnlNF'
        /// </summary>
        [MaxLength(30)]
        public string Panel { get; set; }
        /// <summary>
        /// Valores do filtro selecionado
        /// Serão serializados no formato JSON
        /// </summary>
        public string Configuracao { get; set; }
    }
    /// <summary>
    /// Same as the other job types, with filters parsed as ToySGMPModelNFP.
    /// </summary>
    public class ToyAgendaSGMPModelNFP : GerAgendamentoBaseModel
    {
        public ToyAgendaSGMPModelNFP()
        { }
        public ToyAgendaSGMPModelNFP(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // A parse failure yields null filters, which callers read as defaults.
            try
            {
                this.ParametrosFiltro = agenda.GetConfiguracaoJson<ToySGMPModelNFP>();
            }
            catch (Exception) // Caso não consiga faz o parse da configuração para retornar os defaults
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }
        public string TextoParaCorpoDaMensagem { get; set; }
        public ToySGMPModelNFP ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
        /// <summary>
        /// Diretório do menu onde se encontra o formulário
        /// </summary>
        [MaxLength(50)]
        public string Diretorio { get; set; }
        /// <summary>
        /// Nome do componente que gera a geração de arquivos como por exemplo 'frmCTR010.js'
        /// ou seja, o arquivo que representa o programa que faz a geração de arquivo
        /// </summary>
        [MaxLength(100)]
        public string Formulario { get; set; }
        /// <summary>
        /// Código do panel da geração do arquivo. Por exemplo, para a tela de nota fiscal 'pnlNF'
        /// </summary>
        [MaxLength(30)]
        public string Panel { get; set; }
        /// <summary>
        /// Valores do filtro selecionado
        /// Serão serializados no formato JSON
        /// </summary>
        public string Configuracao { get; set; }
    }
    /// <summary>
    /// Same as the other job types, with filters parsed as ToySGMPModelOSR.
    /// </summary>
    public class ToyAgendaSGMPModelOSR : GerAgendamentoBaseModel
    {
        public ToyAgendaSGMPModelOSR()
        { }
        public ToyAgendaSGMPModelOSR(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // A parse failure yields null filters, which callers read as defaults.
            try
            {
                this.ParametrosFiltro = agenda.GetConfiguracaoJson<ToySGMPModelOSR>();
            }
            catch (Exception) // Caso não consiga faz o parse da configuração para retornar os defaults
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }
        public string TextoParaCorpoDaMensagem { get; set; }
        public ToySGMPModelOSR ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
        /// <summary>
        /// Diretório do menu onde se encontra o formulário
        /// </summary>
        [MaxLength(50)]
        public string Diretorio { get; set; }
        /// <summary>
        /// Nome do componente que gera a geração de arquivos como por exemplo 'frmCTR010.js'
        /// ou seja, o arquivo que representa o programa que faz a geração de arquivo
        /// </summary>
        [MaxLength(100)]
        public string Formulario { get; set; }
        /// <summary>
        /// Código do panel da geração do arquivo. Por exemplo, para a tela de nota fiscal 'pnlNF'
        /// </summary>
        [MaxLength(30)]
        public string Panel { get; set; }
        /// <summary>
        /// Valores do filtro selecionado
        /// Serão serializados no formato JSON
        /// </summary>
        public string Configuracao { get; set; }
    }
    /// <summary>
    /// Same as the other job types, with filters parsed as ToySGMPModelREQ.
    /// </summary>
    public class ToyAgendaSGMPModelREQ : GerAgendamentoBaseModel
    {
        public ToyAgendaSGMPModelREQ()
        { }
        public ToyAgendaSGMPModelREQ(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // A parse failure yields null filters, which callers read as defaults.
            try
            {
                this.ParametrosFiltro = agenda.GetConfiguracaoJson<ToySGMPModelREQ>();
            }
            catch (Exception) // Caso não consiga faz o parse da configuração para retornar os defaults
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }
        public string TextoParaCorpoDaMensagem { get; set; }
        public ToySGMPModelREQ ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
        /// <summary>
        /// Diretório do menu onde se encontra o formulário
        /// </summary>
        [MaxLength(50)]
        public string Diretorio { get; set; }
        /// <summary>
        /// Nome do componente que gera a geração de arquivos como por exemplo 'frmCTR010.js'
        /// ou seja, o arquivo que representa o programa que faz a geração de arquivo
        /// </summary>
        [MaxLength(100)]
        public string Formulario { get; set; }
        /// <summary>
        /// Código do panel da geração do arquivo. Por exemplo, para a tela de nota fiscal 'pnlNF'
        /// </summary>
        [MaxLength(30)]
        public string Panel { get; set; }
        /// <summary>
        /// Valores do filtro selecionado
        /// Serão serializados no formato JSON
        /// </summary>
        public string Configuracao { get; set; }
    }
    /// <summary>
    /// Same as the other job types, with filters parsed as ToySGMPModelVER.
    /// </summary>
    public class ToyAgendaSGMPModelVER : GerAgendamentoBaseModel
    {
        public ToyAgendaSGMPModelVER()
        { }
        public ToyAgendaSGMPModelVER(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // A parse failure yields null filters, which callers read as defaults.
            try
            {
                this.ParametrosFiltro = agenda.GetConfiguracaoJson<ToySGMPModelVER>();
            }
            catch (Exception) // Caso não consiga faz o parse da configuração para retornar os defaults
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            DataProcessamento = null;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }
        public string TextoParaCorpoDaMensagem { get; set; }
        public ToySGMPModelVER ParametrosFiltro { get; set; }
        public DateTime? DataProcessamento { get; set; }

        public int Menu { get; set; }
        /// <summary>
        /// Diretório do menu onde se encontra o formulário
        /// </summary>
        [MaxLength(50)]
        public string Diretorio { get; set; }
        /// <summary>
        /// Nome do componente que gera a geração de arquivos como por exemplo 'frmCTR010.js'
        /// ou seja, o arquivo que representa o programa que faz a geração de arquivo
        /// </summary>
        [MaxLength(100)]
        public string Formulario { get; set; }
        /// <summary>
        /// Código do panel da geração do arquivo. Por exemplo, para a tela de nota fiscal 'pnlNF'
        /// </summary>
        [MaxLength(30)]
        public string Panel { get; set; }
        /// <summary>
        /// Valores do filtro selecionado
        /// Serão serializados no formato JSON
        /// </summary>
        public string Configuracao { get; set; }
    }
}
