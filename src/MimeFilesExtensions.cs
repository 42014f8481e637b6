/*
 * Maps a file name to a MIME content type by the text after its last dot, compared in lower case;
 * unknown or missing extensions fall back to application/octet-stream.
 */
using System;

namespace Velletec.Library.Utils2
{
	public class MimeFilesExtensions
	{
		public static string GetMIMEExtensionFromFileName(string fileName)
		{
			// Null input returns null rather than a type.
			if (fileName == null)
				return null;

			// Only the last dot counts: "archive.tar.gz" yields "gz" and so application/x-gzip,
			// and "Report.PDF" yields "pdf".
			int xPos = fileName.LastIndexOf(".");
			string xExt;
			// No dot gives an empty extension, and so does a trailing dot as in "file."; both
			// reach the default case.
			if (xPos == -1)
				xExt = "";
			else
				xExt = fileName.Substring(xPos +1).ToLower();

			string xType;

			switch (xExt)
			{
				case "jpg":
				case "jpeg":
				case "jpe":
					xType = "image/jpeg";
					break;

				case "pdf":
					xType = "application/pdf";
					break;

				case "rtf":
					xType = "application/rtf";
					break;

				case "doc":
					xType = "application/msword";
					break;

				case "gif":
					xType = "image/gif";
					break;

				case "mpe":
				case "mpeg":
				case "mpg":
					xType = "video/mpeg";
					break;

				case "avi":
					xType = "video/x-msvideo";
					break;

				case "qt":
				case "mov":
					xType = "video/quicktime";
					break;

				case "mp3":
				case "mp2":
					xType = "audio/mpeg";
					break;

				case "ppt":
					xType = "application/vnd.ms-powerpoint";
					break;

				case "xls":
					xType = "application/vnd.ms-excel";
					break;

				case "txt":
				case "asc":
					xType = "text/plain";
					break;

				case "htm":
				case "html":
					xType = "text/html";
					break;

				case "bmp":
					xType = "image/bmp";
					break;

				case "png":
					xType = "image/png";
					break;

				case "exe":
					xType = "application/octet-stream";
					break;

				case "zip":
					xType = "application/zip";
					break;

				case "gz":
					xType = "application/x-gzip";
					break;

				case "tgz":
					xType = "application/x-gtar";
					break;

				case "tar":
					xType = "application/x-tar";
					break;

				case "rar":
					xType = "application/x-rar";
					break;

				case "ace":
					xType = "application/x-ace";
					break;

				case "arj":
					xType = "application/x-arj";
					break;

				// Any extension not listed, including text after a dot inside a directory part of
				// a path, lands here.
				default:
					xType = "application/octet-stream";
					break;
			}

			return xType;
		}
	}
}
