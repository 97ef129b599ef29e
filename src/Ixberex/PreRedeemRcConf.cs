/*
 * Serializable data model for the small-redeem remote config, which LitJson fills from the fetched
 * JSON, so remote keys must match these field names. The constructors supply the defaults used
 * until a fetch succeeds: eight wheel slots mapped to eleven rewards, an empty task list, activity
 * settings and CDN image paths. Wheel slots point at rewards through m_RewardId, and each reward
 * stores a WheelRewardType as an int, which the handler and the ticket and task groups compare
 * against.
 */
using System;
using System.Collections.Generic;
namespace Ixberex
{
    [Serializable]
    public class PreRedeemRcConf//新版购买界面
	{
		public PreRedeemConfData m_PreRedeemConfData;
		public PreRedeemRcPicture m_CDNPicture;
		public List<WheelNodeData> m_lstRcWheelData; //轮盘资源
		public List<PreRedeemRcTask> m_LstRcTask;//大任务资源
		public List<PreRedeemRcReward> m_LstRcReward;//奖励配置
		public PreRedeemRcConf()
		{
			m_PreRedeemConfData = new PreRedeemConfData();
			m_CDNPicture = new PreRedeemRcPicture();
			// Default wheel, with the slot id first and the reward id second. Slot 2 points at
			// reward 11, the RandomProp entry, and slot 6 at reward 7, the gift; the other six
			// slots point at the coin rewards 1 to 6.
			m_lstRcWheelData = new List<WheelNodeData>()
			{
				new WheelNodeData(0,2),
				new WheelNodeData(1,3),
				new WheelNodeData(2,11),
				new WheelNodeData(3,4),
				new WheelNodeData(4,5),
				new WheelNodeData(5,6),
				new WheelNodeData(6,7),
				new WheelNodeData(7,1),
			};
			// There are no default tasks, so the task group shows no rows until remote data
			// arrives.
			m_LstRcTask = new List<PreRedeemRcTask>();
            // Reward arguments are id, type, order, description, image name and clip sum. The six
            // coin rewards each have a clip sum of 9, and they are the ones the ticket group turns
            // into ticket rows.
            m_LstRcReward = new List<PreRedeemRcReward>()
			{
				//1:金币奖励, 2:观看视频, 3:补充道具--刷新, 4:补充道具--消除, 5:补充道具--交换
				new PreRedeemRcReward(1,(int)WheelRewardType.Coin,1,"","",9),
				new PreRedeemRcReward(2,(int)WheelRewardType.Coin,2,"","",9),
				new PreRedeemRcReward(3,(int)WheelRewardType.Coin,3,"","",9),
				new PreRedeemRcReward(4,(int)WheelRewardType.Coin,4,"","",9),
				new PreRedeemRcReward(5,(int)WheelRewardType.Coin,5,"","",9),
				new PreRedeemRcReward(6,(int)WheelRewardType.Coin,6,"","",9),
				new PreRedeemRcReward(7,(int)WheelRewardType.Gift,0,"礼包","Gift",0),
				new PreRedeemRcReward(8,(int)WheelRewardType.Prop,0,"道具","Refresh",0),
				new PreRedeemRcReward(9,(int)WheelRewardType.RCPropClear,0,"道具","Clear",0),
				new PreRedeemRcReward(10,(int)WheelRewardType.RCPropChange,0,"道具","Change",0),
				new PreRedeemRcReward(11,(int)WheelRewardType.RandomProp,0,"道具","",0),
			};
		}
	}

	[Serializable]
	public class PreRedeemConfData
	{
		public string activity_id = "happy_pigpig_activity_test"; //活动Id
		public int wheel_max_free_surplus_times = 12;  //每日摇奖上限 || 这是免费默认值， 用不上了， 用券会更改这个值
		public bool is_open_petty_redeem_enter = true; // 是否开启节日盛典入口
		public int wheel_reward_step_coin_sum = 250000; // 转盘获得金币个数
		public PreRedeemConfData()
		{

		}
	}

	/// <summary>
	/// Relative image paths that the ticket, task and row views pass to PreRedeemPanel.SetImage.
	/// </summary>
	[Serializable]
    public class PreRedeemRcPicture //新版购买界面
    {
		public string bg_001 = "1223/huod_beijing01.png";   // 标题背景
		public string bg_002 = "1223/huod_beijing02.png";   // 外边背景
		public string ticket_item_bg = "1223/huod_moban.png";   // 券默认背景
		public string ticket_item_pregress_bg = "1223/huod_jindu_02.png";   // 券进度条背景
		public string ticket_item_pregress = "1223/huod_jindu_01.png";   // 券进度条
		public string ticket_btn = "1223/huod_duih_ann.png";  // 兑换
		public string ticket_title = "1223/huod_wenzi_jisuip.png";  //标题

		public string task_title = "1223/huod_wenzi_gengd.png";  //标题
		public string task_item_bg = "1223/huod_task_bg.png";  // 默认背景色    
		public string task_item_bg_shadow = "1223/huod_task_bg_shadow.png";  // 默认背景色    
		public string task_item_bar = "1223/huod_jianbian_9.png";   // 线条
		public string task_item_head = "1223/huod_kou_9.png";  // 上方头图
		public string task_item_un_complete = "1223/huod_ling03_nann.png";  // 未完成按钮
		public string task_item_countdown = "1223/huod_ling_jishi.png";  // 倒计时按钮
		public string task_item_reward = "1223/huod_ling01_nann.png";  // 领取按钮
		public string task_item_end = "1223/huod_ling02_nann.png";  // 结束按钮

		public string wheel_bg_top = "1223/huod_bg_s.png";    // 上方图片
        public string wheel_bg_title = "1223/huod_biaoti.png";  // 标题
		public string wheel_bg_wheel = "1223/huod_zhuanp_04.png";  // 转盘背后底图
        public string wheel_bg_item = "1223/huod_zhuanp_03.png";  // 转盘的物品图片
        public string wheel_bg_rot_btn = "1223/huod_zhuanp_02.png";  // 转的底盘
        public string wheel_rot_btn = "1223/huod_zhuanp_01.png";   // 转盘按钮
        public string wheel_bg_bottom = "1223/huod_zhuanp_di.png";  // 转盘底座
		public string wheel_bg_panelBtn = "1223/huod_guiz_nann.png";   // 规则按钮
		
	}
	
	/// <summary>
	/// m_RewardId may be rewritten after a fetch when it points at a RandomProp reward.
	/// </summary>
	[Serializable]
	public class WheelNodeData
    {
		public int m_Id = 0;  // 转盘每个格子id
		public int m_RewardId = 0;   // 转盘每个格子对应的奖励Id
		/// <summary>
		/// The parameterless constructors let JsonMapper create these objects while parsing; the
		/// field initializers give their defaults.
		/// </summary>
		public WheelNodeData()
		{

		}
		public WheelNodeData(int id, int rewardId)
		{
			m_Id = id;
			m_RewardId = rewardId;
		}
	}

	/// <summary>
	/// The task row uses m_Desc as a format string: {0} is m_TimesTarget, {1} is m_RewardSum and
	/// {2} is m_TimesCanReceive.
	/// </summary>
	[Serializable]
	public class PreRedeemRcTask
    {
		public int m_IdKey = 0;  // 任务Id
		public int m_IdTaskType = 0; // 任务对应奖励类型(观看视频,转盘....)
        public string m_Desc;  // 任务描述
		public string m_CDTimes; //任务完成后冷却时间(格式 例如1小时 1_0_0 天_时_分)
		public int m_TimesTarget = 0;  // 目标次数
		public int m_RewardSum = 0;    //奖励数量（观看视频奖励为例，观看获得1个礼包）
		public int m_TimesCanReceive = 0;//可领取次数（每天任务最多领取几个）
		public PreRedeemRcTask()
		{

		}
        /// <summary>
        /// cDTimes comes before desc in this parameter list, unlike the field order.
        /// </summary>
        public PreRedeemRcTask(int idKey, int idTaskType, string cDTimes, string desc,int timesTarget, int rewardSum,int timesCanReceive)
		{
            m_IdKey = idKey;
            m_IdTaskType = idTaskType;
            m_Desc = desc;
            m_CDTimes = cDTimes;
            m_RewardSum = rewardSum;
            m_TimesTarget = timesTarget;
            m_TimesCanReceive = timesCanReceive;

		}
	}
	
	/// <summary>
	/// Every lookup compares m_RewardType against (int)WheelRewardType values, so a reward is found
	/// by type only when it holds one of them.
	/// </summary>
	[Serializable]
	public class PreRedeemRcReward
    {
		public int m_RewardId = 0; //每个奖励ID(每个轮盘都对同一个奖励ID)
		public int m_RewardType = 0; //奖励类型
		public int m_OrderNo = 0;  // 呈现顺序不用
		public string m_Desc;  // 描述
		public string m_ImgName;  // 奖励图片类名
		public int m_ClipSum = 0;   // 当前类型对应的奖池数量
		public PreRedeemRcReward()
		{

		}
		public PreRedeemRcReward(int id, int rewardType, int orderNo, string desc, string imgName,int clipSum)
		{
			m_RewardId = id;
            m_RewardType = rewardType;
            m_OrderNo = orderNo;
            m_Desc = desc;
            m_ImgName = imgName;
            m_ClipSum = clipSum;

		}
	}
}
