/*
 * Carries one pending alert for a user, with its source document, item, model, labor, message and
 * quantity fields. Three read-only properties derive navigation data from IdAlerta alone: a menu
 * number, a menu type letter and a route. Each is a separate switch over the same seven
 * GerAlertaId cases, so a new alert kind needs a case in all three. Without that case it falls to
 * the defaults of 0, a space and null.
 */
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Results.Alerta;

public class AlertasPendentesUsuarioResult
{
    public GerAlertaId IdAlerta { get; set; }
    public string NomeAlerta { get; set; }
    public int? Empresa { get; set; }
    public int? Revenda { get; set; }
    public DateTime? DtaInclusao { get; set; }
    public long? Contato { get; set; }
    public int? Funcao { get; set; }
    public string DesFuncao { get; set; }
    public int? Cliente { get; set; }
    public string NomeCliente { get; set; }
    public string Observacao { get; set; }
    public long? Id { get; set; }
    public long? NumeroNf { get; set; }
    public string SerieNf { get; set; }
    public int? EmpresaTransferencia { get; set; }
    public int? RevendaTransferencia { get; set; }
    public long? OperacaoTransferencia { get; set; }
    public long? NroNfTranferencia { get; set; }
    public string Status { get; set; }
    public string ItemEstoquePub { get; set; }
    public string DesItemEstoque { get; set; }
    public string Modelo { get; set; }
    public string DesModelo { get; set; }
    public string Maodeobra { get; set; }
    public string DesMaoDeObra { get; set; }
    public string Assunto { get; set; }
    public string Mensagem { get; set; }
    public double Quantidade { get; set; }
    /// <summary>
    /// For the five alerts whose route starts with "apollo/", the number returned here is the same
    /// one the route ends with. For example, Transferencia gives 86110 and "apollo/86110".
    /// ECommerce (81000) and Estoquista (86300) have named routes that do not contain the number.
    /// </summary>
    public int MenuAlerta
    {
        get
        {
            switch (IdAlerta)
            {
                case GerAlertaId.Aprovacao:
                    return 17000;
                case GerAlertaId.Transferencia:
                    return 86110;
                case GerAlertaId.ECommerce:
                    return 81000;
                case GerAlertaId.NovoProduto:
                    return 89060;
                case GerAlertaId.NovoServico:
                    return 71470;
                case GerAlertaId.Mensagem:
                    return 16000;
                case GerAlertaId.Estoquista:
                    return 86300;
                default:
                    return 0;
            }
        }
    }
    /// <summary>
    /// Only ECommerce and Estoquista return 'W'. Those are the same two cases whose RotaMenu is a
    /// named route. The other five return 'D', and an unlisted id returns a space.
    /// </summary>
    public char TipoMenu
    {
        get
        {
            switch (IdAlerta)
            {
                case GerAlertaId.Aprovacao:
                    return 'D';
                case GerAlertaId.Transferencia:
                    return 'D';
                case GerAlertaId.ECommerce:
                    return 'W';
                case GerAlertaId.NovoProduto:
                    return 'D';
                case GerAlertaId.NovoServico:
                    return 'D';
                case GerAlertaId.Mensagem:
                    return 'D';
                case GerAlertaId.Estoquista:
                    return 'W';
                default:
                    return ' ';
            }
        }
    }
    /// <summary>
    /// An unlisted id returns null despite the non-null string type, so callers must check for null
    /// before using the route.
    /// </summary>
    public string RotaMenu
    {
        get
        {
            switch (IdAlerta)
            {
                case GerAlertaId.Aprovacao:
                    return "apollo/17000";
                case GerAlertaId.Transferencia:
                    return "apollo/86110";
                case GerAlertaId.ECommerce:
                    return "pecas-atendimento-balcao";
                case GerAlertaId.NovoProduto:
                    return "apollo/89060";
                case GerAlertaId.NovoServico:
                    return "apollo/71470";
                case GerAlertaId.Mensagem:
                    return "apollo/16000";
                case GerAlertaId.Estoquista:
                    return "transferencia-simplificada";
                default:
                    return null!;
            }
        }
    }
}
