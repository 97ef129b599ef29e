/*
 * Keeps the saved state of a pre-redeem activity. A root record owns four sub-records: fragment
 * rewards, tasks, carried coupons and a spin wheel. These records and the items they create
 * register with one static dirty recorder held by PreRedeemDataMgr, so a change in any of them
 * marks the save dirty. PreRedeemDataMgr loads the root and enables auto-save when it is
 * constructed, and it hands out the sub-records through static getters. After load,
 * OnDataLoadFinish forwards to each sub-record, subscribes to the remote-config pull event and
 * runs the daily rollover when the stored day differs from today. A new activity start time clears
 * per-period state, and each spin picks the next wheel node from remote config, local fragment
 * counts and, for a last fragment, a server reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using QuickEngine.Extensions;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using static Ixberex.CreditHttpPortData;
using static Ixberex.PreRedeemRCHandler;

namespace SydaTia.Game
{
	/// <summary>
	/// Root saved record. Its fields must be filled by InitWithEmptyData or by load before
	/// OnDataLoadFinish runs, because that method calls into all four sub-records directly.
	/// </summary>
	public class PreRedeemData : IDataClass
	{
		public PreRedeemRewardData m_PreRedeemRewardData;
		public PreRedeemWheelData m_PreRedeemWheelData;
		public PreRedeemTaskData m_PreRedeemTaskData;
		public PreRedeemTicketData m_PreRedeemTicketData;

		/// <summary>
		/// Server-given start of the current activity period, kept as text; SetActivityStartTime
		/// treats any different value as a new period.
		/// </summary>
		public string m_ActivityStartTime;
		/// <summary>
		/// Day number within the period: reset to 1, raised by one at each NewDay, and read by the
		/// wheel to choose that day's reward weights.
		/// </summary>
		public int m_ActivityStartDay;
		/// <summary>
		/// Holds DateTime.Now.DayOfYear (1–366) of the last rollover; the -1 start means the first
		/// OnDataLoadFinish always counts as a new day.
		/// </summary>
		public int m_DayOfWeeks = -1;

		public PreRedeemData()
		{
			// Every record in this file points at the same static recorder, so one flag covers the
			// whole save.
			SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
		}

		public override void InitWithEmptyData()
		{
			Log.e($"InitWithEmptyData  InitWithEmptyData");
			m_PreRedeemRewardData = new PreRedeemRewardData();
			m_PreRedeemRewardData.InitWithEmptyData();

			m_PreRedeemWheelData = new PreRedeemWheelData();
			m_PreRedeemWheelData.InitWithEmptyData();

			m_PreRedeemTaskData = new PreRedeemTaskData();
			m_PreRedeemTaskData.InitWithEmptyData();

			m_PreRedeemTicketData = new PreRedeemTicketData();
			m_PreRedeemTicketData.InitWithEmptyData();

			// "0" marks an unset start time, so the first real time passed to SetActivityStartTime
			// differs from it and triggers a reset.
			m_ActivityStartTime = "0";
			m_ActivityStartDay = 0;
		}

		
		public override void OnDataLoadFinish()
		{
			m_PreRedeemRewardData.OnDataLoadFinish();
			m_PreRedeemWheelData.OnDataLoadFinish();
			m_PreRedeemTaskData.OnDataLoadFinish();
			m_PreRedeemTicketData.OnDataLoadFinish();

			// Registered on each load finish; DataPullEnd then runs every time remote config has
			// been pulled.
			TSingleton<EventSystem>.S.Register(PreRedeemEventId.DataPullEnd, DataPullEnd);

			// Example: stored 45, today 46, so the stored day becomes 46, the sub-records clear
			// daily counters, m_ActivityStartDay rises by one and the save is marked dirty. On a
			// fresh save the day count goes from 0 to 1 here.
			if (DateTime.Now.DayOfYear != m_DayOfWeeks)
			{
				m_DayOfWeeks = DateTime.Now.DayOfYear;
				NewDay();
				SetDataDirty();
			}
		}

		/// <summary>
		/// Only the task and wheel records change state here; the reward and ticket NewDay methods
		/// are empty.
		/// </summary>
		public void NewDay()
		{
			m_PreRedeemRewardData.NewDay();
			m_PreRedeemWheelData.NewDay();
			m_PreRedeemTaskData.NewDay();
			m_PreRedeemTicketData.NewDay();
			m_ActivityStartDay += 1;
		}

		/// <summary>
		/// Task items survive a period change because the task ResetActivityData is empty. The day
		/// restarts at 1, the same value a fresh save reaches after its first NewDay.
		/// </summary>
		void ResetActivityData()
		{
			m_PreRedeemRewardData.ResetActivityData();
			m_PreRedeemWheelData.ResetActivityData();
			m_PreRedeemTaskData.ResetActivityData();
			m_PreRedeemTicketData.ResetActivityData();
			m_ActivityStartDay = 1;
		}

		/// <summary>
		/// The new free-spin cap only reaches the spins left at the next NewDay refill. The call
		/// also requests activity info for the configured activity id.
		/// </summary>
		void DataPullEnd(int key, params object[] parm)
		{
			var conf = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf;
			m_PreRedeemWheelData.DataPullEnd(conf.m_PreRedeemConfData.wheel_max_free_surplus_times);
			TSingleton<PreRedeemServerHandler>.S.PullActivityInfo(conf.m_PreRedeemConfData.activity_id);
		}



		/// <summary>
		/// Marks the save dirty even when the time is unchanged.
		/// </summary>
		public void SetActivityStartTime(string time)
		{
			// Example: stored "0" and a real start time arrives, so reward items, wheel records
			// and coupons are cleared and the day count returns to 1.
			if (time != m_ActivityStartTime)
			{
				m_ActivityStartTime = time;
				ResetActivityData();
			}
			SetDataDirty();
		}

		
	}

	/// <summary>
	/// The constructor loads the saved record and starts auto-save. The static getters read
	/// DataClassHandler data directly, so Load must already have run.
	/// </summary>
	public class PreRedeemDataMgr : DataClassHandler<PreRedeemData>
	{
		public PreRedeemDataMgr()
		{
			Load();
			EnableAutoSave();
		}

		/// <summary>
		/// Static, so it exists before any record is built, including those built during Load.
		/// </summary>
		public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

		public static PreRedeemWheelData GetPreRedeemWheelData()
		{
			return DataClassHandler<PreRedeemData>.data.m_PreRedeemWheelData;
		}

		public static PreRedeemTaskData GetPreRedeemTaskData()
		{
			return DataClassHandler<PreRedeemData>.data.m_PreRedeemTaskData;
		}

		public static PreRedeemRewardData GetPreRedeemRewardData()
		{
			return DataClassHandler<PreRedeemData>.data.m_PreRedeemRewardData;
		}

		public static PreRedeemTicketData GetPreRedeemTicketData()
		{
			return DataClassHandler<PreRedeemData>.data.m_PreRedeemTicketData;
		}
	}		
	

	/// <summary>
	/// Fragment reward items keyed by order number. The public list is the saved form, and the
	/// dictionary is an index built from it on demand.
	/// </summary>
	public class PreRedeemRewardData : DataDirtyHandler
	{
		public List<RedeemRewardItemData> m_LstRewardItemData;


		/// <summary>
		/// Built from the list on the first GetDicItemData call after load, and again after
		/// ResetActivityData sets it to null.
		/// </summary>
		private Dictionary<int, RedeemRewardItemData> m_DicRewardItemData;

		public PreRedeemRewardData()
		{
			SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
		}

		public void InitWithEmptyData()
		{
			m_LstRewardItemData = new List<RedeemRewardItemData>();
		}
		public void OnDataLoadFinish()
		{
		}
		/// <summary>
		/// Builds the index once and re-attaches each listed item to this record's recorder. Two
		/// items with the same order number make Dictionary.Add throw.
		/// </summary>
		public Dictionary<int, RedeemRewardItemData> GetDicItemData()
		{
			if (m_DicRewardItemData == null)
			{
				m_DicRewardItemData = new Dictionary<int, RedeemRewardItemData>();
				if (m_LstRewardItemData == null)
				{
					m_LstRewardItemData = new List<RedeemRewardItemData>();
				}
				for (int i = 0; i < m_LstRewardItemData.Count; i++)
				{
					m_LstRewardItemData[i].SetDirtyRecorder(m_Recorder);
					m_DicRewardItemData.Add(m_LstRewardItemData[i].m_OrderNo, m_LstRewardItemData[i]);
					
				}
			}
			return m_DicRewardItemData;
		}

		/// <summary>
		/// For an unknown order number it logs every known key and the count, then returns null.
		/// </summary>
		public RedeemRewardItemData GetRewardItemData(int orderNo)
		{
			if (GetDicItemData().ContainsKey(orderNo))
			{
				return GetDicItemData()[orderNo];
			}
			foreach (var item in GetDicItemData())
			{
				Log.e(item.Key);
			}
			Log.e("ticketId  = " + orderNo + GetDicItemData().Count);
			return null;
		}

		/// <summary>
		/// Merges a server list by order number. A new number gets a fresh item with zero
		/// fragments, added to both the index and the saved list. A known number only updates its
		/// name, value and ticket id, so its fragment count is kept.
		/// </summary>
		public void RefreshClip(List<CreditHttpPortData.GetCashConponActivityTicket.SubData> lstData)
		{
			for (int i = 0; i < lstData.Count; i++)
			{
				if (!GetDicItemData().ContainsKey(lstData[i].order_no))
				{
					var tempData = new RedeemRewardItemData();
					tempData.SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
					tempData.Init(lstData[i].order_no);
					tempData.Refresh(lstData[i].name, lstData[i].value, lstData[i].id);
					tempData.Reset();
					GetDicItemData().TryAddKey(lstData[i].order_no, tempData);
					m_LstRewardItemData.Add(tempData);
					SetDataDirty();
				}
				else
				{
					GetDicItemData()[lstData[i].order_no].Refresh(lstData[i].name, lstData[i].value, lstData[i].id);
				}
			}

			SetDataDirty();
		}


		/// <summary>
		/// The item must already exist, normally created by RefreshClip.
		/// </summary>
		public void AddCurClipSum(int orderNo)
		{
			GetRewardItemData(orderNo).AddClipSum(1);
		}

		public void NewDay()
		{

		}

		public void ResetActivityData()
		{
			m_LstRewardItemData.Clear();
			// Clearing the index forces it to be rebuilt from the now empty list.
			m_DicRewardItemData = null;
			SetDataDirty();
		}
	}
	/// <summary>
	/// Fragment progress for one reward; the wheel compares m_CurClipSum with the configured clip
	/// sum.
	/// </summary>
	public class RedeemRewardItemData : DataDirtyHandler
	{
		public int m_OrderNo;
		public string m_TicketId;
		public string m_Desc;
		public double m_Value;
		public int m_CurClipSum;

		public void Init(int id)
		{
			m_OrderNo = id;
			SetDataDirty();
		}

		public void Refresh(string desc, double value, string ticketId)
		{
			m_Desc = desc;
			m_Value = value;
			m_TicketId = ticketId;
			
			SetDataDirty();
		}
		public void Reset()
		{
			m_CurClipSum = 0;
			SetDataDirty();
		}
		public void AddClipSum(int sum)
		{
			m_CurClipSum += sum;
			// Each fragment reports a mission named after the order number, e.g. "SmallRedeem_3",
			// then asks listeners to refresh tickets.
			TSingleton<CreditServerMgr>.S.MissionSubmit(string.Format("SmallRedeem_{0}", m_OrderNo), parentLev: 0,missionType: 0, stage: 1);
			TSingleton<EventSystem>.S.Send(PreRedeemEventId.TicketRefresh);
			SetDataDirty();
		}
	}

	/// <summary>
	/// Task progress keyed by remote-config task id; an item's type id decides which progress
	/// events count toward it.
	/// </summary>
	public class PreRedeemTaskData : DataDirtyHandler
	{
		public List<RedeemTaskItemData> m_LstTaskItemData;

		private Dictionary<int, RedeemTaskItemData> m_DicTaskItemData;

		

		public PreRedeemTaskData()
		{
			SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
		}

		public void InitWithEmptyData()
		{
			m_LstTaskItemData = new List<RedeemTaskItemData>();
		}

		/// <summary>
		/// Binds each loaded item to its task table row, then subscribes to progress events.
		/// </summary>
		public void OnDataLoadFinish()
		{
			InitAll();
			TSingleton<EventSystem>.S.Register(PreRedeemEventId.TaskTargetSumAdd, AddTaskTargetSum);
		}

		/// <summary>
		/// The index is built from this same list, so every key already exists and AddNewTaskItem
		/// only rebinds; nothing is appended while the loop runs.
		/// </summary>
		public void InitAll()
		{
			if(m_LstTaskItemData != null)
			for (int i = 0; i < m_LstTaskItemData.Count; i++)
			{
					AddNewTaskItem(m_LstTaskItemData[i].m_IdKey, m_LstTaskItemData[i].m_TypeId);
			}
			SetDataDirty();
		}

		/// <summary>
		/// When keyId is unknown, adds a new item to both the index and the saved list; otherwise
		/// it only rebinds that item's table config.
		/// </summary>
		void AddNewTaskItem(int keyId, int typeId)
		{
			var conf = TDPreRedeemTaskTable.GetData(typeId);
			if (conf == null)
			{
				// A type with no table row keeps its type id and gets no button labels.
				Log.e($"typeId = {typeId}");
				conf = new TDPreRedeemTask { taskTypeId = typeId };
			}
			if (!GetDicItemData().ContainsKey(keyId))
			{
				var tempData = new RedeemTaskItemData();
				tempData.SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
				tempData.BindConf(keyId, conf);
				GetDicItemData().TryAddKey(keyId, tempData);
				m_LstTaskItemData.Add(tempData);
				SetDataDirty();
			}
			else
			{
				GetDicItemData()[keyId].BindConf(keyId, conf);
			}
		}

		/// <summary>
		/// Built once from the saved list keyed by m_IdKey, re-attaching each item to this record's
		/// recorder; duplicate keys make Dictionary.Add throw.
		/// </summary>
		public Dictionary<int, RedeemTaskItemData> GetDicItemData()
		{
			if (m_DicTaskItemData == null)
			{
				m_DicTaskItemData = new Dictionary<int, RedeemTaskItemData>();
				if (m_LstTaskItemData == null)
				{
					m_LstTaskItemData = new List<RedeemTaskItemData>();
				}
				for (int i = 0; i < m_LstTaskItemData.Count; i++)
				{
					m_LstTaskItemData[i].SetDirtyRecorder(m_Recorder);
					m_DicTaskItemData.Add(m_LstTaskItemData[i].m_IdKey, m_LstTaskItemData[i]);
				}
			}
			return m_DicTaskItemData;
		}

		/// <summary>
		/// Never returns null, because an unknown key creates its item first.
		/// </summary>
		public RedeemTaskItemData GetRedeemTaskItemData(int keyId, int typeId)
		{
			if (!GetDicItemData().ContainsKey(keyId))
			{
				AddNewTaskItem(keyId, typeId);
			}
			return GetDicItemData()[keyId];
		}

		public void NewDay()
		{
			for (int i = 0; i < m_LstTaskItemData.Count; i++)
			{
				m_LstTaskItemData[i].NewDay();
			}
		}

		/// <summary>
		/// parm[0] must be a boxed PreRedeemTaskType. Every item of that type gains one target
		/// step, e.g. two items of one type both advance.
		/// </summary>
		void AddTaskTargetSum(int key, params object[] parm)
		{
			int type = (int)(PreRedeemTaskType)parm[0];
			for (int i = 0; i < m_LstTaskItemData.Count; i++)
			{
				if (m_LstTaskItemData[i].m_TypeId == type)
				{
					m_LstTaskItemData[i].AddCurTargetTimes();
				}
			}
		}

		/// <summary>
		/// Sums the rewards still claimable across all configured tasks and creates missing items
		/// along the way. Example: 3 claims allowed, 1 taken, reward 5 adds (3−1)×5 = 10; a task
		/// with no claims left adds nothing instead of a negative amount.
		/// </summary>
		public int CalculCanGetTimes()
		{
			int sum = 0;
			List<PreRedeemRcTask> lstData = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf.m_LstRcTask;
			for (int i = 0; i < lstData.Count; i++)
			{
				if (!GetDicItemData().ContainsKey(lstData[i].m_IdKey))
				{
					AddNewTaskItem(lstData[i].m_IdKey, lstData[i].m_IdTaskType);
				}
				int cur = lstData[i].m_TimesCanReceive - GetDicItemData()[lstData[i].m_IdKey].m_TimesCurReceive;
				if (cur > 0)
				{
					sum += cur * lstData[i].m_RewardSum;
				}
			}

			return sum;
		}
		
		public void ResetActivityData()
		{
		}

	}	

	/// <summary>
	/// One task's daily counters and cooldown; m_IdKey ties it to the remote-config task and
	/// m_TypeId to the table row and event type.
	/// </summary>
	public class RedeemTaskItemData : DataDirtyHandler
	{
		public int m_IdKey;
		public int m_TypeId;
		public int m_TimesCurReceive;
		public int m_TimesCurTarget;
		/// <summary>
		/// Cooldown end as text, in the units HttpTime.TimeStamp returns; "0" means no cooldown.
		/// </summary>
		public string m_TargetTimeStamp = "0";

		private TDPreRedeemTask m_Conf;

		public TDPreRedeemTask GetConf()
		{
			return m_Conf;
		}
		/// <summary>
		/// The type id comes from the config, so the fallback config built in AddNewTaskItem keeps
		/// the requested type.
		/// </summary>
		public void BindConf(int idKey, TDPreRedeemTask conf)
		{
			m_IdKey = idKey;
			m_Conf = conf;
			m_TypeId = m_Conf.taskTypeId;
			SetDataDirty();
		}

		/// <summary>
		/// Counts one claim, restarts the target count and sets the cooldown end to now plus the
		/// cooldown for this claim number.
		/// </summary>
		public void AddReceiveTimes()
		{
			m_TimesCurReceive += 1;
			m_TimesCurTarget = 0;
			m_TargetTimeStamp = ((long.Parse(TSingleton<HttpTime>.S.TimeStamp()) + GetCDTime())).ToString();
			TSingleton<EventSystem>.S.Send(PreRedeemEventId.TaskRefresh,m_IdKey);
			SetDataDirty();
		}

		public void AddCurTargetTimes()
		{
			m_TimesCurTarget += 1;
			TSingleton<EventSystem>.S.Send(PreRedeemEventId.TaskRefresh, m_IdKey);
			SetDataDirty();
		}

		public void NewDay()
		{
			m_TimesCurReceive = 0;
			m_TimesCurTarget = 0;
			m_TargetTimeStamp = "0";
			SetDataDirty();
		}

		/// <summary>
		/// Remaining cooldown, clamped at zero. Example: end 1000, now 940 gives 60; now 1010 gives
		/// 0.
		/// </summary>
		public int GetCDOffset()
		{
			long subTime = (long.Parse(m_TargetTimeStamp) - long.Parse(TSingleton<HttpTime>.S.TimeStamp()));
			subTime = subTime >= 0 ? subTime : 0;
			return (int)subTime;
		}

		/// <summary>
		/// m_CDTimes lists one cooldown per claim joined by '_'. AddReceiveTimes increments first,
		/// so the count is at least 1 here. Example "30_60_120": 2 claims give 60, 5 claims are
		/// past the list and reuse 120.
		/// </summary>
		int GetCDTime()
		{
			var rcTask = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.GetRcTask(m_IdKey);
			// No remote task, or an empty cooldown string, means no cooldown.
			if(rcTask == null || string.IsNullOrEmpty( rcTask.m_CDTimes))
			{
				if (rcTask == null)
				{
					Log.e("rcTask==null  idkey = "+ m_IdKey);

				}
				return 0;
			}
			var splitStrs = rcTask.m_CDTimes.Split('_');
			if (splitStrs.Length < m_TimesCurReceive)
			{
				return int.Parse(splitStrs[splitStrs.Length-1]);
			}
			return int.Parse(splitStrs[m_TimesCurReceive-1]);
		}
	}

	/// <summary>
	/// Coupons the player carries, replaced as a whole by each server reply.
	/// </summary>
	public class PreRedeemTicketData : DataDirtyHandler
	{
		public List<CashCouponItem> m_LstCarryCash;

		public PreRedeemTicketData()
		{
			SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
		}

		public void InitWithEmptyData()
		{
			m_LstCarryCash = new List<CashCouponItem>();
		}

		public void OnDataLoadFinish()
		{
		}

		/// <summary>
		/// Rebuilds the list from the reply, turning record ids into text, then sends the pull-end
		/// event with a null argument.
		/// </summary>
		public void RefreshTicket(List<CreditHttpPortData.GetCashConponRefer.SubData> data)
		{
			m_LstCarryCash.Clear();
			for (int i = 0; i < data.Count; i++)
			{
				var tempData = new CashCouponItem();
				tempData.SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
				tempData.record_id = data[i].record_id.ToString();
				tempData.ticket_value = data[i].ticket_value;
				tempData.is_permanent = data[i].is_permanent;
				tempData.valid_from = data[i].valid_from;
				tempData.valid_to = data[i].valid_to;
				tempData.is_used = data[i].is_used;
				tempData.withdraw_record_id = data[i].withdraw_record_id;
				m_LstCarryCash.Add(tempData);
			}
			TSingleton<EventSystem>.S.Send(PreRedeemEventId.DataTicketsPulEnd, null);
			SetDataDirty();
		}

		public void ResetActivityData()
		{
			m_LstCarryCash.Clear();
			SetDataDirty();
		}

		public void NewDay()
		{

		}

		/// <summary>
		/// Shown only when remote config has data and its petty-redeem entry flag is on.
		/// </summary>
		public bool IsShowWithdrawPanel()
		{
			var handler = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler;
			var isOpen = handler.PreRedeemRCConf.m_PreRedeemConfData.is_open_petty_redeem_enter;
			return handler.IsHasData && isOpen;
		}

	}

	/// <summary>
	/// Saved copy of one server coupon; SetUse marks it used locally.
	/// </summary>
	public class CashCouponItem : DataDirtyHandler
	{
		public CashCouponItem() { SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder); }

		public string record_id { get; set; }
		public double ticket_value { get; set; }
		public bool is_permanent { get; set; }
		public string valid_from { get; set; }
		public string valid_to { get; set; }
		public bool is_used { get; set; }
		public string withdraw_record_id { get; set; }


		public void SetUse()
		{
			is_used = true;
			SetDataDirty();
		}
	}


	public class PreRedeemWheelData : DataDirtyHandler
	{
		public List<PreRedeemRecordData> m_LstRedeemData = new List<PreRedeemRecordData>();
		/// <summary>
		/// Spins left today; AddSurplusTimes never lets it drop below zero.
		/// </summary>
		public int m_SurplusTimes;
		/// <summary>
		/// Refill value applied at NewDay; it is 12 for a fresh save until DataPullEnd sets the
		/// configured cap.
		/// </summary>
		public int m_SurplusMaxTimes;
		public int m_WheelRotSumToday;
		/// <summary>
		/// Wheel node id chosen ahead of the next spin by CalcuNextRewardIndex.
		/// </summary>
		public int m_NextRewardIndex;

		/// <summary>
		/// Raised by NewDay and ResetActivityData so that the next DatadTicketPullEnd computes one
		/// pick.
		/// </summary>
		private bool m_IsInitCalculateReward;

		public PreRedeemWheelData()
		{
			SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
		}

		public void InitWithEmptyData()
		{
			m_SurplusMaxTimes = 12;
			m_WheelRotSumToday = 0;
			m_SurplusTimes = m_SurplusMaxTimes;
			SetDataDirty();
		}
		public void OnDataLoadFinish()
		{
		}

		/// <summary>
		/// Example: 1 spin left and change −2 returns false and leaves the count; otherwise the
		/// change is applied and WheelTimesChange is sent.
		/// </summary>
		public bool AddSurplusTimes(int change)
		{
			if (m_SurplusTimes + change >= 0)
			{
				m_SurplusTimes += change;
				TSingleton<EventSystem>.S.Send(PreRedeemEventId.WheelTimesChange, "");
				SetDataDirty();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stores only the cap; spins left stay unchanged until NewDay.
		/// </summary>
		public void DataPullEnd(int surplusMaxTimes)
		{
			m_SurplusMaxTimes = surplusMaxTimes;
			SetDataDirty();
		}
		public void NewDay()
		{
			m_SurplusTimes = m_SurplusMaxTimes;
			m_WheelRotSumToday = 0;
			m_IsInitCalculateReward = true;
			SetDataDirty();
		}

		/// <summary>
		/// Counts the spin first, so the pick uses the table row for the following spin.
		/// </summary>
		public void AddWheelRotSum()
		{
			m_WheelRotSumToday += 1;
			CalcuNextRewardIndex();
			SetDataDirty();
		}

		public void ResetActivityData()
		{
			m_WheelRotSumToday = 0;
			m_IsInitCalculateReward = true;
			m_LstRedeemData.Clear();
			SetDataDirty();
		}

		/// <summary>
		/// Computes only once per raised flag, however many ticket pulls follow.
		/// </summary>
		public void DatadTicketPullEnd()
		{
			if (m_IsInitCalculateReward)
			{
				m_IsInitCalculateReward = false;
				CalcuNextRewardIndex();
			}
			
		}
		/// <summary>
		/// Appends the record without calling SetDataDirty itself.
		/// </summary>
		public void AddRedeemRecordData(int orderNo,string time)
		{
			var recordData = new PreRedeemRecordData();
			recordData.orderNo = orderNo;
			recordData.time = time;
			recordData.SetDirtyRecorder(PreRedeemDataMgr.dataDirtyRecorder);
			m_LstRedeemData.Add(recordData);
		}

		/// <summary>
		/// Picks in two stages. A uniform pick over gift and prop node ids from remote config sets
		/// the default. If the table has a row for the next spin with weights for today's activity
		/// day, a weighted pick is tested. A locally usable node replaces the default, a last
		/// fragment goes to the server, and an unusable one is dropped while the remaining keys are
		/// tried in dictionary order until one is usable.
		/// </summary>
		public void CalcuNextRewardIndex()
		{
			var lstNodeId = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.GetRcWheelNodeIdData(WheelRewardType.Gift);
			lstNodeId.AddRange(TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.GetRcWheelNodePropIdData());

			m_NextRewardIndex = lstNodeId[RandomHelper.Range(0, lstNodeId.Count)];
			// Example: with 2 spins done today, the row for spin 3 is looked up.
			var wheelRewardData = TDPreRedeemWheelRewardTable.GetWheelReward(m_WheelRotSumToday + 1);
			if (wheelRewardData != null)
			{

				int day = DataClassHandler<PreRedeemData>.data.m_ActivityStartDay;
				var canUseDic = wheelRewardData.GetDicReward(day);
				if (canUseDic != null)
				{
					if (canUseDic.Count > 0)
					{
						var  targetIndex =  GetFakeRandomIndex(canUseDic);
						var res = CheckCanUseLocal(targetIndex);
						if (res != RewardType.None)
						{
							if (res == RewardType.ByLocal)
							{
								m_NextRewardIndex = targetIndex;
							}
							else
							{
								PullServerReward(targetIndex);
							}
						}
						else
						{
							// Drops the rejected key so the fallback loop does not test it again.
							canUseDic.Remove(targetIndex);
							if (canUseDic.Count > 0)
							{
								foreach (var item in canUseDic)
								{
									res = CheckCanUseLocal(item.Key);
									if (res != RewardType.None)
									{
										if (res == RewardType.ByLocal)
										{
											m_NextRewardIndex = item.Key;
										}
										else
										{
											PullServerReward(item.Key);
										}
									    break;
								    }
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Asks the server whether this node's coupon may give its last fragment. The default pick
		/// is already set, and only a reply with is_bingo switches m_NextRewardIndex to this node,
		/// whenever that reply arrives.
		/// </summary>
		void PullServerReward(int index)
		{		
			Log.e($"向服务器拉取  最后一个碎片 ！！！  index= {index}");
			var rConf = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf;
			var node = rConf.m_lstRcWheelData.Find(t => t.m_Id == index);
			if (node != null)
			{ 


			var reward = rConf.m_LstRcReward.Find(t => t.m_RewardId == node.m_RewardId);
				if (reward.m_RewardType != (int)WheelRewardType.Coin)
				{
					Log.e($"rcReward.m_RewardType  = {reward.m_RewardType}  index = {index}");
				}

			var ticketData = PreRedeemDataMgr.GetPreRedeemRewardData().m_LstRewardItemData.Find(t => t.m_OrderNo == reward.m_OrderNo);
			if (reward != null && ticketData != null)
			{
				// Sends the id and period of the last pulled activity info, the user id and the
				// matching reward item's ticket id.
				TSingleton<PreRedeemServerHandler>.S.GetCashConponRequest(TSingleton<PreRedeemServerHandler>.S.ActivityInfo.id, TSingleton<PreRedeemServerHandler>.S.ActivityInfo.period_id,DataClassHandler<CreditLocalData>.data.userId, ticketData.m_TicketId, (result) =>
				{
						if (result != null)
						{
							if (result.data.is_bingo)
							{
								m_NextRewardIndex = index;
							}
							SetDataDirty();
						}
					});
			 }
			}
		}

		/// <summary>
		/// Weighted pick over value weights. Example: weights {A:3, B:5} give sum 8; a roll of 0–2
		/// picks A, 3–7 B. Returns 0 if no entry is reached.
		/// </summary>
		int GetFakeRandomIndex(Dictionary<int, int> dic)
		{
			int sum = 0;
			foreach (var item in dic)
			{
				sum += item.Value;
			}

			int index = RandomHelper.Range(0, sum);
			int cur = 0;
			int result = 0;
			foreach (var item in dic)
			{
				cur += item.Value;
				if ( index < cur)
				{
					result = item.Key;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// For Coin rewards, the state depends on fragments held against
		/// m_ClipSum. With ClipSum 10: 0–8 are local, 9 needs the server, 10 or more is unusable.
		/// Other reward types are always local. An unknown node gives None.
		/// </summary>
		RewardType CheckCanUseLocal(int index)
		{
			RewardType result = RewardType.None;
			var rConf = TSingleton<CreditRemoteConfMgr>.S.preRedeemRCHandler.PreRedeemRCConf;
			var node = rConf.m_lstRcWheelData.Find(t => t.m_Id == index);
			if (node != null)
			{
				var reward = rConf.m_LstRcReward.Find(t => t.m_RewardId == node.m_RewardId);
				if (reward.m_RewardType == (int)WheelRewardType.Coin)
				{
					var rewardItemData = PreRedeemDataMgr.GetPreRedeemRewardData().GetRewardItemData(reward.m_OrderNo);
					if (reward != null)
					{
						if (rewardItemData.m_CurClipSum < reward.m_ClipSum - 1)
						{
							result = RewardType.ByLocal;
						}
						else if (rewardItemData.m_CurClipSum == reward.m_ClipSum - 1)
						{
							result = RewardType.ByServer;
						}
						else
						{
							result = RewardType.None;
						}

					}
				}
				else
				{
					result = RewardType.ByLocal;
				}
			}
			return result;
		}


		/// <summary>
		/// Returns the same count as m_SurplusTimes.
		/// </summary>
		public int GetRemainCount()
		{
			return m_SurplusTimes;
		}
	}

	/// <summary>
	/// One redeem entry: an order number and the time text given by the caller.
	/// </summary>
	public class PreRedeemRecordData: DataDirtyHandler
	{
		public int orderNo;
		public string time;

	}

	public class PreRedeemDefine
	{
		public PreRedeemDefine()
		{
		}
	}
}
