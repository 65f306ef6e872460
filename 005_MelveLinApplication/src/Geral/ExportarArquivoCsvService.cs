/*
 * Writes a sequence of objects to a semicolon-separated UTF-8 text file: one header line of
 * property names, then one line per object. SalvarComoCsv prepares the folder and path, and
 * SerializarObjeto builds the lines.
 */
namespace MelveLin.Application.Geral
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;

	public static class ExportarArquivoCsvService
	{
		/// <summary>
		/// Returns null without writing when directoryPath is blank. Otherwise it creates the
		/// folder if needed, overwrites any existing file and returns the full path.
		/// </summary>
		public static string SalvarComoCsv<T>(IEnumerable<T> data, string directoryPath, string fileName) where T : class
		{
			if (string.IsNullOrWhiteSpace(directoryPath))
			{
				return null;
			}

			if (!Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}

			// Serializar os dados
			var linhas = SerializarObjeto(data);

			string fullPath = Path.Combine(directoryPath, fileName);

			// Gravar as linhas no arquivo
			File.WriteAllLines(fullPath, linhas, Encoding.UTF8);

			return fullPath;
		}

		public static List<string> SerializarObjeto<T>(IEnumerable<T> data) where T : class
		{
			var linhas = new List<string>();

			try
			{
				// Obter as propriedades do tipo T
				var propriedades = typeof(T).GetProperties();

				// Criar o cabeçalho com os nomes das propriedades
				string header = string.Join(";", propriedades.Select(p => p.Name));
				linhas.Add(header); // Adicionar o cabeçalho na primeira linha

				// Verificar se a lista de dados não é nula ou vazia
				if (data != null && data.Any())
				{
					// Para cada objeto da lista data
					foreach (var item in data)
					{
						if (item != null)
						{
							// Semicolons inside values become commas so they cannot split a
							// column, and null values become empty fields. Columns follow the
							// properties of T, not each item's runtime type.
							string row = string.Join(";", propriedades.Select(p =>
							{
								var value = p.GetValue(item);
								// Tratar valores nulos
								return value == null ? string.Empty : value.ToString().Replace(";", ",");
							}));

							// Adicionar a linha à lista
							linhas.Add(row);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An exception is only written to the console, and the lines built so far are
				// still returned.
				Console.Write(ex.ToString());
			}

			return linhas;
		}
	}
}
