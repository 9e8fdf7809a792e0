/*
 * Collects telemetry items, grouping them by runtime type into chunks named with the type's
 * snake-cased name. Each item is stamped with the player id, app version and local time when
 * added. Build joins every chunk's output inside braces and wraps it in a Message with a count, a
 * partition key and a timestamp. Clear drops all chunks and resets the count.
 */
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;
using static LoadUserData;

namespace Telemetry
{
	public class MessageBuilder : Singleton<MessageBuilder>
	{
		static RandomTextMaker randomTextMaker_ = new RandomTextMaker(false);

		private ulong cachedPlayerUniqueID_;
		public ulong PlayerUniqueID
		{
			get
			{
				// Zero means not yet known. The id is tried from Player first, then parsed from
				// the stored unique id; if both give zero, the lookup repeats on the next read.
				if (cachedPlayerUniqueID_ == 0)
				{
					cachedPlayerUniqueID_ = Player.PlayerId;
					if (cachedPlayerUniqueID_ == 0)
					{
						ulong.TryParse(UserIdentifier.Body.Instance.uniqueId_,out cachedPlayerUniqueID_);
					}
				}
				return cachedPlayerUniqueID_;
			}
			set
			{
			cachedPlayerUniqueID_ = value;
			}
		}

		public string Version { get { return Application.version; } }


		public int Count { get; private set; }

		public bool Empty{get { return 0 == Count; }}

		Dictionary<System.Type, Chunk> map_ = new Dictionary<System.Type, Chunk>();
		public void AddChunkData(ChunkData value)
		{
			if (value == null) { return; }

			Chunk chunk = null;

			var type = value.GetType();
			if (!map_.TryGetValue(type, out chunk))
			{
				chunk = new Chunk(type.Name.CamelToSnake());
				map_.Add(type, chunk);
			}
			value.player_unique_id	=	PlayerUniqueID;
			value.version			=	Version;
			value.datetime			=	DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

			chunk.datas_.Add(value);

			++Count;
		}

		public void Clear()
		{
			Count = 0;
			map_.Clear();
		}

		//json文字列生成
		public Message Build()
		{
			var message = new Message();

			message.count_ = Count;

			// The player id plus 16 random characters, giving each built message its own key.
			message.PartitionKey
				=	string.Format("{0}_{1}", PlayerUniqueID, randomTextMaker_.Make(16));

			{
				var now = System.DateTime.Now;
				// Milliseconds are padded to four digits, so 7 ms appears as "0007".
				message.DateTime = string.Format("{0}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}:{6:0000}"
					, now.Year, now.Month, now.Day
					, now.Hour, now.Minute, now.Second, now.Millisecond );
			}

			var sb = new StringBuilder();
			sb.Append('{');
			// Despite its name, this is set once a chunk is written, so a comma goes before every
			// chunk but the first.
			var first = false;
			foreach(var chunk in map_.Values)
			{
				if (first) { sb.Append(','); }
				first = true;
				chunk.Build(sb);
			}
			sb.Append('}');

			message.Body = sb.ToString();

			return message;
		}
	}
}
