/*
 * Plain record of Id, DataInclusao and four strings with no validation attributes. Unlike
 * PecFotoCapaModel, DataInclusao has no default, so it stays DateTime.MinValue until it is
 * assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Pecas;

public class PecaFotoCapaModel {
	/// <summary>Id</summary>
	public long Id { get; set; }

	/// <summary>Data de Inclusão</summary>
	public DateTime DataInclusao { get; set; }

	public string Diretorio { get; set; }

	public string Capa { get; set; }

	public string Caminho { get; set; }

	/// <summary>Imagem</summary>
	public string Imagem { get; set; }

}
