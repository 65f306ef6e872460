/*
 * A stored schedule: the shared fields plus menu placement, with the filter configuration kept as
 * UTF-8 JSON bytes and the message body kept as UTF-8 bytes. Text views of both return an empty
 * string when no bytes are set. The menu constructors copy the base fields, overwrite Botao and
 * Menu with the menu's values, then serialize the filter object and store the message text.
 * BrirazoGeracao works out the next run from Situacao, Frequencia, DiaGeracao, HoraGeracao and
 * UltimaGeracao, and uses the current local time when no run has happened yet.
 */
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAgendamentoModel : GerAgendamentoBaseModel
    {
        public GerAgendamentoModel() { }

        /// <summary>
        /// UltimaGeracao keeps only its date, so the time of day is dropped; it stays null when the
        /// source has none.
        /// </summary>
        public GerAgendamentoModel(GerAgendamentoBaseModel baseModel)
        {
            Contador = baseModel.Contador;
            DiaGeracao = baseModel.DiaGeracao;
            Empresa = baseModel.Empresa;
            Frequencia = baseModel.Frequencia;
            HoraGeracao = baseModel.HoraGeracao;
            Menu = baseModel.Menu;
            NomeConfiguracao = baseModel.NomeConfiguracao;
            Periodo = baseModel.Periodo;
            Revenda = baseModel.Revenda;
            Situacao = baseModel.Situacao;
            Usuario = baseModel.Usuario;
            EmailDestino = baseModel.EmailDestino;
            Diretorio = baseModel.Diretorio;
            CorpoNoAssunto = baseModel.CorpoNoAssunto;
            Botao = baseModel.Botao;
            Programa = baseModel.Programa;
            if (baseModel.UltimaGeracao != null)
                UltimaGeracao = ((DateTime)baseModel.UltimaGeracao).Date;
        }

        /// <summary>
        /// Order matters: Botao and Menu are first taken from baseModel and then replaced by the
        /// menu's values, and the serialization steps run last.
        /// </summary>
        public GerAgendamentoModel(GerAgendamentoBaseModel baseModel, object parametrosFiltro, string textoParaCorpoDaMensagem, AutshopGerAgendamentoMenuModel menu)
        {
            Contador = baseModel.Contador;
            DiaGeracao = baseModel.DiaGeracao;
            Empresa = baseModel.Empresa;
            Frequencia = baseModel.Frequencia;
            HoraGeracao = baseModel.HoraGeracao;
            Menu = baseModel.Menu;
            NomeConfiguracao = baseModel.NomeConfiguracao;
            Periodo = baseModel.Periodo;
            Revenda = baseModel.Revenda;
            Situacao = baseModel.Situacao;
            Usuario = baseModel.Usuario;
            EmailDestino = baseModel.EmailDestino;
            Diretorio = baseModel.Diretorio;
            CorpoNoAssunto = baseModel.CorpoNoAssunto;
            Botao = baseModel.Botao;
            Programa = baseModel.Programa;
            if (baseModel.UltimaGeracao != null)
                UltimaGeracao = ((DateTime)baseModel.UltimaGeracao).Date;
            Botao = menu.Botao;
            Formulario = menu.Formulario;
            Menu = menu.Menu;
            Panel = menu.Panel;
            SetConfiguracaoJson(parametrosFiltro);
            SetCorpoMensagem(textoParaCorpoDaMensagem);
        }

        /// <summary>
        /// Same steps as the Autshop overload, for the MelveLin menu type.
        /// </summary>
        public GerAgendamentoModel(GerAgendamentoBaseModel baseModel, object parametrosFiltro, string textoParaCorpoDaMensagem, MelveLinGerAgendamentoMenuModel menu)
        {
            Contador = baseModel.Contador;
            DiaGeracao = baseModel.DiaGeracao;
            Empresa = baseModel.Empresa;
            Frequencia = baseModel.Frequencia;
            HoraGeracao = baseModel.HoraGeracao;
            Menu = baseModel.Menu;
            NomeConfiguracao = baseModel.NomeConfiguracao;
            Periodo = baseModel.Periodo;
            Revenda = baseModel.Revenda;
            Situacao = baseModel.Situacao;
            Usuario = baseModel.Usuario;
            EmailDestino = baseModel.EmailDestino;
            CorpoNoAssunto = baseModel.CorpoNoAssunto;
            Botao = baseModel.Botao;
            Programa = baseModel.Programa;
            Diretorio = baseModel.Diretorio;
            if (baseModel.UltimaGeracao != null)
                UltimaGeracao = ((DateTime)baseModel.UltimaGeracao).Date;
            Botao = menu.Botao;
            Formulario = menu.Formulario;
            Menu = menu.Menu;
            Panel = menu.Panel;
            SetConfiguracaoJson(parametrosFiltro);
            SetCorpoMensagem(textoParaCorpoDaMensagem);
        }

        [MaxLength(100)]
        public string Formulario { get; set; }

        [MaxLength(30)]
        public string Panel { get; set; }

        public byte[] Configuracao { get; set; }

        public string ConfiguracaoTexto
        {
            get
            {
                if (Configuracao == null || Configuracao.Length == 0)
                    return "";

                return Encoding.UTF8.GetString(Configuracao);
            }
        }

        /// <summary>
        /// JsonConvert throws on malformed JSON; the generic schedule wrappers catch that and leave
        /// their filter null.
        /// </summary>
        public T GetConfiguracaoJson<T>()
        {
            return JsonConvert.DeserializeObject<T>(this.ConfiguracaoTexto);
        }

        /// <summary>
        /// A null argument is written as the JSON text null, which reads back as null for reference
        /// types.
        /// </summary>
        public void SetConfiguracaoJson<T>(T json)
        {
            var jsonTxt = JsonConvert.SerializeObject(json);
            Configuracao = Encoding.UTF8.GetBytes(jsonTxt);
        }

        /// <summary>
        /// Next run time, or null unless Situacao is L. After a past run it steps forward from
        /// UltimaGeracao according to the frequency; with no run yet it looks ahead from
        /// DateTime.Now.
        /// </summary>
        public DateTime? BrirazoGeracao
        {
            get
            {
                if (Situacao != 'L') return null;
                DateTime? proxGeracao = null;
                if (UltimaGeracao != null)
                {
                    proxGeracao = UltimaGeracao;
                    // Monthly example: a last run on 10 January with DiaGeracao 10 gives 10
                    // February, whose day matches, so it is kept. When AddMonths clamps the day or
                    // the day differs, day 0 goes to UltimoDia and any other day to PrimeiroDia
                    // plus dia - 1 days.
                    if (Frequencia == 'M')
                    {
                        int dia = DiaGeracao.ToInt();
                        proxGeracao = ((DateTime)proxGeracao).AddMonths(1);
                        if (((DateTime)proxGeracao).Day != dia)
                        {
                            proxGeracao = dia == 0 ? ((DateTime)proxGeracao).UltimoDia() : ((DateTime)proxGeracao).PrimeiroDia().AddDays(dia - 1);
                        }
                    }
                    else if (Frequencia == 'S')
                    {
                        // The result of DiaDaSemana is used as a DayOfWeek number (Sunday = 0) and
                        // added to the date that ProximoDomingo returns.
                        var diaDaSemana = DiaDaSemanaModel.DiaDaSemana(DiaGeracao);
                        proxGeracao = ((DateTime)proxGeracao).ProximoDomingo().AddDays(diaDaSemana);
                    }
                    else if (Frequencia == 'D')
                    {
                        proxGeracao = ((DateTime)proxGeracao).AddDays(1);
                    }
                    else
                    {
                        // Intraday reads DiaGeracao as hh:mm: characters 0-1 are the hours and 3-4
                        // the minutes, so "01:30" adds 1 h 30 min. Null or unparsable parts count
                        // as 0, and a zero interval throws BeltaroException with 412. A string
                        // shorter than five characters makes Substring throw.
                        var horas = int.TryParse(DiaGeracao?.Substring(0, 2), out var valorConvertido) ? valorConvertido : 0;
                        var min = int.TryParse(DiaGeracao?.Substring(3, 2), out valorConvertido) ? valorConvertido : 0;
                        if (horas == 0 && min == 0)
                            throw new BeltaroException($"Falha ao converter {DiaGeracao} em um intervalo de tempo hora:minuto", "", null, 412);
                        proxGeracao = ((DateTime)proxGeracao).AddHours(horas).AddMinutes(min);
                    }
                    // Only intraday keeps the computed time; every other frequency keeps the date
                    // and takes its time of day from HoraGeracao.
                    if (Frequencia != 'I')
                    {
                        proxGeracao = ((DateTime)proxGeracao).Date + HoraGeracao.TimeOfDay;
                    }
                }
                else
                {
                    DateTime hoje = DateTime.Now;
                    if (Frequencia == 'M')
                    {
                        int dia = DiaGeracao.ToInt();
                        // With no run yet, a monthly day still ahead this month uses PrimeiroDia
                        // plus dia - 1 days. Otherwise dia days are added to UltimoDia: on the
                        // 20th with DiaGeracao 5 the result is 5 days past UltimoDia, and day 0
                        // gives UltimoDia itself.
                        if (dia > hoje.Day)
                        {
                            proxGeracao = hoje.PrimeiroDia().AddDays(dia - 1);
                        }
                        else
                        {
                            proxGeracao = hoje.UltimoDia().AddDays(dia);
                        }
                    }
                    else if (Frequencia == 'S')
                    {
                        var diaDaSemana = DiaDaSemanaModel.DiaDaSemana(DiaGeracao);
                        // Example: on Wednesday (3) with Friday (5) the run is 2 days ahead.
                        // Monday (1) is not later in the week, so the run goes to ProximoDomingo
                        // plus 1.
                        if (diaDaSemana > (int)hoje.DayOfWeek)
                        {
                            proxGeracao = hoje.AddDays(diaDaSemana - (int)hoje.DayOfWeek);
                        }
                        else
                        {
                            proxGeracao = hoje.ProximoDomingo().AddDays(diaDaSemana);
                        }
                    }
                    else if (Frequencia == 'D')
                    {
                        // A time up to one hour in the past still counts as today. At 10:30, a
                        // 09:45 run stays today and a 09:00 run moves to tomorrow. Before 01:00
                        // the subtraction gives a negative time, so every time counts as today.
                        if (HoraGeracao.TimeOfDay > hoje.TimeOfDay.Subtract(new TimeSpan(1, 0, 0)))
                        {
                            proxGeracao = hoje;
                        }
                        else
                        {
                            proxGeracao = hoje.AddDays(1);
                        }
                    }
                    else
                    {
                        // Intraday applies the same one-hour rule to its first run.
                        if (HoraGeracao.TimeOfDay > hoje.TimeOfDay.Subtract(new TimeSpan(1, 0, 0)))
                        {
                            proxGeracao = hoje;
                        }
                        else
                        {
                            proxGeracao = hoje.AddDays(1);
                        }
                    }
                    // With no past run, the time of day comes from HoraGeracao for every
                    // frequency, intraday included.
                    proxGeracao = ((DateTime)proxGeracao).Date + HoraGeracao.TimeOfDay;

                }
                return (DateTime)proxGeracao;
            }
        }

        public byte[] CorpoMensagem { get; set; }

        public string CorpoMensagemTexto
        {
            get
            {
                if (CorpoMensagem == null || CorpoMensagem.Length == 0)
                    return "";

                return Encoding.UTF8.GetString(CorpoMensagem);
            }
        }

        /// <summary>
        /// mensagem must not be null, because Encoding.UTF8.GetBytes throws ArgumentNullException
        /// on a null string; the menu constructors pass their text straight through.
        /// </summary>
        public void SetCorpoMensagem(string mensagem)
        {
            CorpoMensagem = Encoding.UTF8.GetBytes(mensagem);
        }


        [MaxLength(60)]
        public string OpcaoCustomizavel { get; set; }
    }
}
