-- The WTO database (PostgreSQL): every table and column that the model's mappings and the code's SQL name.
-- Ids are the string form of the objects' identities.

CREATE TABLE application_information (
    id varchar(64) PRIMARY KEY,
    preference_value text,
    preference_name text
);

CREATE TABLE authentication (
    id varchar(64) PRIMARY KEY,
    user_name text,
    user_password text
);

CREATE TABLE email_template (
    id varchar(64) PRIMARY KEY,
    notification_type integer,
    description text,
    subject text,
    reply_to text,
    body text,
    default_subject text,
    default_reply_to text,
    default_template text,
    body_format integer,
    message_send_date integer,
    enabled boolean
);

CREATE TABLE employee (
    id varchar(64) PRIMARY KEY,
    security_user_id text,
    employee_type_id text,
    holiday_calendar_id text,
    reporting_to text,
    hours_per_day double precision,
    employee_id text,
    days_off text,
    joining_date timestamp,
    enabled boolean,
    cost_per_hour double precision,
    approval_path_id text
);

CREATE TABLE employee_email_notifications (
    id varchar(64) PRIMARY KEY,
    employee_id text,
    notification_type integer
);

CREATE TABLE employee_group (
    id varchar(64) PRIMARY KEY,
    employee_id text,
    group_set_id text,
    group_id text
);

CREATE TABLE employee_timeoff_type (
    id varchar(64) PRIMARY KEY,
    employee_id text,
    exception_type_id text,
    allowed_days double precision,
    allowed_days_type integer,
    allowed_as_of timestamp,
    last_changed_on timestamp,
    is_allow_blank integer,
    is_allowed integer,
    reset_value_type integer,
    default_accrue_type integer,
    default_reset_type integer,
    accrue_yearly_month integer,
    accrue_effective_day integer,
    accrue_num_days double precision,
    reset_yearly_month integer,
    reset_effective_day integer,
    reset_num_days double precision
);

CREATE TABLE employee_type (
    id varchar(64) PRIMARY KEY,
    name text,
    description text,
    enabled boolean
);

CREATE TABLE exception_type (
    id varchar(64) PRIMARY KEY,
    name text,
    description text,
    enabled boolean,
    tracking_type integer,
    reset_value_type integer,
    default_accrue_type integer,
    default_reset_type integer,
    accrue_yearly_month integer,
    accrue_effective_day integer,
    accrue_num_days double precision,
    reset_yearly_month integer,
    reset_effective_day integer,
    reset_num_days double precision
);

CREATE TABLE group_set (
    id varchar(64) PRIMARY KEY,
    name text,
    description text,
    enabled boolean
);

CREATE TABLE group_stor_group (
    id varchar(64) PRIMARY KEY,
    sharing_group_id text,
    viewing_group_id text
);

CREATE TABLE groups (
    id varchar(64) PRIMARY KEY,
    name text,
    code text,
    description text,
    enabled boolean,
    group_set_id text,
    enable_sharing_tor_info boolean,
    enable_sharing_tor_info_across_groups boolean
);

CREATE TABLE holiday_calendar (
    id varchar(64) PRIMARY KEY,
    name text,
    enabled boolean
);

CREATE TABLE holiday_calendar_details (
    id varchar(64) PRIMARY KEY,
    holiday_calendar_id text,
    holiday_date timestamp,
    description text,
    icon_name text
);

CREATE TABLE permission_type_group (
    id varchar(64) PRIMARY KEY,
    permission_type_id text,
    group_set_id text,
    group_id text,
    view_permission boolean,
    edit_permission boolean,
    delete_permission boolean
);

CREATE TABLE security_permission_type (
    id varchar(64) PRIMARY KEY,
    permission_type_name text,
    description text,
    enabled boolean,
    actions text
);

CREATE TABLE security_user (
    id varchar(64) PRIMARY KEY,
    email text,
    first_name text,
    last_name text,
    user_name text
);

CREATE TABLE security_user_permission_type (
    id varchar(64) PRIMARY KEY,
    user_id text,
    permission_type_id text
);

CREATE TABLE system_information (
    id varchar(64) PRIMARY KEY,
    build_number text,
    instance_id text,
    logged_in integer
);

CREATE TABLE system_preferences (
    id varchar(64) PRIMARY KEY,
    dayoff_type integer,
    timeoff_tracking_type integer,
    hours_per_day double precision,
    timeoff_resolution integer,
    timesheet_template integer,
    ett_mail_address text,
    holiday_calendar_id text,
    mail_server_type integer,
    mail_server text,
    mail_server_port integer,
    is_numeric boolean,
    is_required boolean,
    records_page integer,
    date_format text,
    items_list integer,
    weekdaysoff_number text
);

CREATE TABLE template_tag (
    id varchar(64) PRIMARY KEY,
    notification_type integer,
    name text,
    definition text,
    tag_order integer
);

CREATE TABLE timeoff (
    id varchar(64) PRIMARY KEY,
    start_date timestamp,
    end_date timestamp,
    status integer,
    timeoff_type_id text,
    entered_for_id text,
    entered_by_id text,
    duration double precision,
    start_day_duration double precision,
    end_day_duration double precision,
    start_day_off integer,
    end_day_off integer,
    start_day_resolution integer,
    end_day_resolution integer,
    notes text,
    last_action_date timestamp,
    accrual_calculation_date timestamp,
    accrual_calculation_status integer,
    workflow_id text,
    next_handler_id text,
    previous_handler_id text
);

CREATE TABLE timeoff_lifecycle (
    id varchar(64) PRIMARY KEY,
    timeoff_id text,
    last_record integer,
    status integer,
    approver_comments text,
    current_handler_id text,
    next_handler_id text,
    handled_date timestamp,
    workflow_path_details_id text
);

CREATE TABLE timeoff_taken (
    id varchar(64) PRIMARY KEY,
    timeoff_id text,
    timeoff_taken_days double precision,
    withdraw_days double precision,
    employee_id text,
    timeoff_type_id text,
    action_date timestamp
);

CREATE TABLE timeoff_unread (
    id varchar(64) PRIMARY KEY,
    timeoff_id text,
    employee_id text,
    is_unread integer
);

CREATE TABLE user_preferences (
    id varchar(64) PRIMARY KEY,
    records_page integer,
    date_format text,
    employee_id text
);

-- The product's row: its id, and the release of the schema, as the installer's version check reads it.
INSERT INTO system_information (id, build_number, instance_id, logged_in)
VALUES ('8d2f6a1e-3c4b-4e8a-9f61-2b7c5d0e4a93', 'Raptor', '', 0);
