/*
 * An alert for a user, with its pending count, the time of the last alert and a display colour
 * derived from the alert id.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
	public class GerAlertaUsuarioAtivoModel
	{
		[Required]
		[Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
		public long Id { get; set; }

		[Required]
		[MaxLength(40)]
		public string Alerta { get; set; }

		public int QtdPendente { get; set; }

		public DateTime? DtaUltimoAlerta { get; set; }

		/// <summary>
		/// Id is narrowed to int and cast to GerAlertaId. An id with no listed member gets an empty
		/// string instead of a colour.
		/// </summary>
		public string CorAlerta
		{
			get
			{
				return (GerAlertaId)(int)Id switch
				{
					GerAlertaId.Aprovacao => "#2F8733",
					GerAlertaId.Transferencia => "#A1A1A1",
					GerAlertaId.ECommerce => "#FFB200",
					GerAlertaId.NovoProduto => "#1576D6",
					GerAlertaId.NovoServico => "#224D52",
					GerAlertaId.Mensagem => "#411E5A",
					GerAlertaId.Estoquista => "#7281AD",
					_ => "",
				};
			}
		}
	}
}
